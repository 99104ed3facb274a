using UnityEngine;
 
public static class MeshUtil
{
    /// <summary>
    /// Needs a MeshCollider hit whose shared mesh has UVs; blends the UVs of the hit triangle by
    /// barycentric weights.
    /// </summary>
    public static Vector2 GetUVCorrdinate(RaycastHit hit) 
    {
        MeshCollider collider = hit.collider as MeshCollider;
        Mesh mesh = collider.sharedMesh;
        //Get the local position of the hit point
        Vector3 pos = collider.transform.InverseTransformPoint(hit.point);

        //Get the data of the vertices of the triangle at hit position
        int[] tri = mesh.triangles;
        Vector3[] vert = mesh.vertices;
        Vector2[] uv = mesh.uv;

        Vector3[] verts = new Vector3[3];
        Vector3[] vecs = new Vector3[3];
        Vector2[] uvs = new Vector2[3];
        for (int i = 0; i < 3; i++)
        {
            int idx = tri[hit.triangleIndex * 3 + i];//vertex index
            verts[i] = vert[idx];
            vecs[i] = verts[i] - pos;
            uvs[i] = uv[idx];
        }

        // Twice the triangle area; each weight is the opposite sub-triangle area over this, so
        // inside points have weights summing to 1.
        float wholeMag = Vector3.Cross(verts[0] - verts[1], verts[0] - verts[2]).magnitude;

        //Get the barycentric coordinates of the hit point
        Vector3 barycentricCoor = new Vector3(Vector3.Cross(vecs[1], vecs[2]).magnitude / wholeMag
                                                , Vector3.Cross(vecs[2], vecs[0]).magnitude / wholeMag
                                                , Vector3.Cross(vecs[0], vecs[1]).magnitude / wholeMag);
        //Get the UV coordinate of the hit point
        Vector2 uvCorrdinate = Vector2.zero;
        for (int i = 0; i < 3; i++)
            uvCorrdinate += barycentricCoor[i] * uvs[i];

        return uvCorrdinate;
    }
}
