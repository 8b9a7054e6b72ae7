/*
 * Rebuilds a PolygonCollider2D outline every LateUpdate from the distinct vertices of a mesh.
 * Start collects the unique vertex positions of meshFilter's shared mesh once. LateUpdate carries
 * those points through ColliderTrans into world space, then back into this object's local space,
 * and picks eight extreme points with the comparers below to build an ordered outline. While
 * ColliderTrans is null the collider is switched off, and it is switched back on once the
 * transform returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mesh Prefab에 부착하여 메쉬에 맞춰 Collider를 생성해 주는 클래스 (몬스터 이미지 Collider와 실제 이미지를 다르게 하기 위함)
/// Prefab 하위에 Collider를 만들고, polygonCollider2D, ColliderTrans, meshFilter에 할당해주면 Collider 생성.
/// Collider 해제의 경우 meshFilter 등록 Transform을 Null 또는 비활성화.
/// </summary>
public class Collider2DGenerator : MonoBehaviourExtend
{
    public PolygonCollider2D polygonCollider2D;     // 생성될 Collider
    public Transform ColliderTrans;                 // Collider가 존재하는 게임 오브젝트의 Transform
    public MeshFilter meshFilter;                   // 메쉬 필터

    /// <summary>
    /// Filled once in Start with the mesh's vertex positions, duplicates removed, in first-seen
    /// order.
    /// </summary>
    private Vector3[] vertices;             // Collider정점 (하단 8개의 정점은 항상 지정하고, 나머지 8개의 정점은 이미지에 맞춰서 설정)
    private Vector3[] cross;
    /// <summary>
    /// Cleared and refilled on every LateUpdate.
    /// </summary>
    List<Vector3> crossList = new List<Vector3>();
    private bool colliderReleased = false;   // ColliderTrans가 Null이 되어 Collider를 비활성화했는지 여부

    void Start()
    {
        int meshCount = meshFilter.sharedMesh.vertexCount;
        var meshVertices = meshFilter.sharedMesh.vertices;
        List<Vector3> vertexList = new List<Vector3>();
        // Unity's Vector3 == treats points closer than about 1e-5 as equal, so a vertex shared by
        // several triangles is kept only once; the check is quadratic in the vertex count.
        for(int i = 0; i< meshVertices.Length; i++)
        {
            bool isExist = false;
            foreach(var vertex in vertexList)
            {
                if(vertex == meshVertices[i])
                {
                    isExist = true;
                    break;
                }
            }
            if(!isExist)
            {
                vertexList.Add(meshVertices[i]);
            }
        }

        vertices = vertexList.ToArray();
        cross = new Vector3[vertices.Length];
    }

    void LateUpdate()
    {
        // The collider is disabled only if it is currently enabled, and colliderReleased records
        // that this script did it; the path is not touched while ColliderTrans is missing.
        if (ColliderTrans == null)
        {
            if (polygonCollider2D != null && polygonCollider2D.enabled)
            {
                polygonCollider2D.enabled = false;
                colliderReleased = true;
            }
            return;
        }
        // Only a collider that this script disabled is re-enabled here; one disabled by other code
        // stays off.
        if (colliderReleased)
        {
            polygonCollider2D.enabled = true;
            colliderReleased = false;
        }

        crossList.Clear();

        for (int i = 0; i < vertices.Length; i++)
        {
            crossList.Add(ColliderTrans.TransformPoint(vertices[i]));
        }

        List<Vector2> newCrossList = new List<Vector2>();
        List<Vector2> copyCrossList = new List<Vector2>();
        Vector2[] newCross = new Vector2[crossList.Count];
        for (int j = 0; j < crossList.Count; j++)
        {
            // Each world point goes back into this component's local space, and z is dropped
            // because the collider path is 2D.
            crossList[j] = transform.InverseTransformPoint(crossList[j]);
            newCross[j] = new Vector2(crossList[j].x, crossList[j].y);
            copyCrossList.Add(newCross[j]);
        }

        // The picks below assume exactly eight distinct vertices: fewer makes index 7 throw, and
        // more leave extra points in the middle, unused. This ascending x sort, with ties broken
        // by y, takes the leftmost and rightmost points.
        copyCrossList.Sort(new Vector2CompareX());
        Vector2 left = copyCrossList[0];
        Vector2 right = copyCrossList[7];
        copyCrossList.RemoveAt(7);
        copyCrossList.RemoveAt(0);

        // Of the six points left, the smallest y and the largest y are taken.
        copyCrossList.Sort(new Vector2CompareY());
        Vector2 left_top = copyCrossList[0];
        Vector2 right_bottom = copyCrossList[5];
        copyCrossList.RemoveAt(5);
        copyCrossList.RemoveAt(0);

        // Of the four points left, the smallest y and the largest y are taken again; the last two
        // points are dropped.
        copyCrossList.Sort(new Vector2CompareY());
        Vector2 right_top = copyCrossList[0];
        Vector2 left_bottom = copyCrossList[3];
        copyCrossList.RemoveAt(3);
        copyCrossList.RemoveAt(0);

        // The outline runs leftmost, then the two small-y points by rising x, then rightmost, then
        // the two large-y points by falling x. For example, left_top (2,-1) and right_top (1,-2)
        // give 1 < 2, so (1,-2) is added before (2,-1). Equal points are added only once.
        newCrossList.Add(left);
        if (right_top.x < left_top.x)
        {
            newCrossList.Add(right_top);

            if(right_top != left_top)
                newCrossList.Add(left_top);
        }
        else
        {
            newCrossList.Add(left_top);

            if (right_top != left_top)
                newCrossList.Add(right_top);
        }

        newCrossList.Add(right);
        // The return side walks from right to left, so the point with the larger x comes first.
        if (left_bottom.x > right_bottom.x)
        {
            newCrossList.Add(left_bottom);
            if (left_bottom != right_bottom)
                newCrossList.Add(right_bottom);
        }
        else
        {
            newCrossList.Add(right_bottom);
            if (left_bottom != right_bottom)
                newCrossList.Add(left_bottom);
        }

        // Replaces path 0 of the collider with the new outline on every frame.
        polygonCollider2D.SetPath(0, newCrossList.ToArray());
    }
}


/// <summary>
/// Orders by ascending x and breaks near-equal x values (Mathf.Approximately) by ascending y; it
/// returns 0 only when both axes are approximately equal.
/// </summary>
public class Vector2CompareX : IComparer<Vector2>
{
    public int Compare(Vector2 a, Vector2 b)
    {
        Vector2 ao = (Vector2)a;
        Vector2 bo = (Vector2)b;

        if (ao.x > bo.x)
        {
            return 1;
        }
        else if (Mathf.Approximately(ao.x, bo.x))
        {
            if (ao.y > bo.y)
            {
                return 1;
            }
            else if (Mathf.Approximately(ao.y, bo.y))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }
}

/// <summary>
/// Orders by descending x and breaks near-equal x values by ascending y.
/// </summary>
public class Vector2CompareX2 : IComparer<Vector2>
{
    public int Compare(Vector2 a, Vector2 b)
    {
        Vector2 ao = (Vector2)a;
        Vector2 bo = (Vector2)b;

        if (ao.x < bo.x)
        {
            return 1;
        }
        else if (Mathf.Approximately(ao.x, bo.x))
        {
            if (ao.y > bo.y)
            {
                return 1;
            }
            else if (Mathf.Approximately(ao.y, bo.y))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }
}

/// <summary>
/// Orders by ascending y and breaks near-equal y values by ascending x.
/// </summary>
public class Vector2CompareY : IComparer<Vector2>
{
    public int Compare(Vector2 a, Vector2 b)
    {
        Vector2 ao = (Vector2)a;
        Vector2 bo = (Vector2)b;

        if (ao.y > bo.y)
        {
            return 1;
        }
        else if (Mathf.Approximately(ao.y, bo.y))
        {
            if (ao.x > bo.x)
            {
                return 1;
            }
            else if (Mathf.Approximately(ao.x, bo.x))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }
}

/// <summary>
/// Orders by ascending y and breaks near-equal y values by descending x.
/// </summary>
public class Vector2CompareY2 : IComparer<Vector2>
{
    public int Compare(Vector2 a, Vector2 b)
    {
        Vector2 ao = (Vector2)a;
        Vector2 bo = (Vector2)b;

        if (ao.y > bo.y)
        {
            return 1;
        }
        else if (Mathf.Approximately(ao.y, bo.y))
        {
            if (ao.x < bo.x)
            {
                return 1;
            }
            else if (Mathf.Approximately(ao.x, bo.x))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }
}
