/*
 * Cinematic list that inherits every no-op default from ObjBaseList.
 */
using UnityEngine;

public class CinematicList : ObjBaseList 
{
}
