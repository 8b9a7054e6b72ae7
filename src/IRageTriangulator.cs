/*
 * Contract for triangulating an array of Vector2 vertices and returning the result as an int
 * array.
 */
using UnityEngine;

public interface IRageTriangulator
{
    int[] Triangulate(Vector2[] verts);
}
