// Replacement for the MegaFiers plug-in (Asset Store, not served by any registry), written from its
// callers: the 3x3x3 FFD lattice of control points. The mesh it would bend is art: not rebuilt.
using UnityEngine;

namespace MegaFiers
{
    public class MegaFFD3x3x3 : MonoBehaviour
    {
        // Control points in the object's local space, point (x, y, z) at index x * 9 + y * 3 + z:
        // a cube of side 1 around the object.
        readonly Vector3[] points = new Vector3[27];

        public MegaFFD3x3x3()
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new Vector3(i / 9 - 1, i / 3 % 3 - 1, i % 3 - 1) * 0.5f;
            }
        }

        public int NumPoints()
        {
            return points.Length;
        }

        public void MovePoint(int x, int y, int z, Vector3 localDelta)
        {
            points[x * 9 + y * 3 + z] += localDelta;
        }

        public Vector3 GetPointWorld(int i)
        {
            return transform.TransformPoint(points[i]);
        }

        public void SetPointWorld(int i, Vector3 p)
        {
            points[i] = transform.InverseTransformPoint(p);
        }
    }
}
