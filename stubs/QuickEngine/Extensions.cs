// Stand-in for QuickEngine's extension methods (QuickEngine.Extensions), as the game calls them.
using UnityEngine;

namespace QuickEngine.Extensions
{
    public static class Extensions
    {
        public static Vector3 SetY(this Vector3 vector, float y) => new Vector3(vector.x, y, vector.z);
        public static Vector3 AddXYZ(this Vector3 vector, float x, float y, float z) => new Vector3(vector.x + x, vector.y + y, vector.z + z);
        public static int ToInt(this bool value) => value ? 1 : 0;
    }
}
