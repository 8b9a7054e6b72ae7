/*
 * Requires a mesh renderer and mesh filter on the object and exposes one assignable mesh field.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SpriteCombiner : MonoBehaviour {
	public Mesh CombinedMesh;
}
