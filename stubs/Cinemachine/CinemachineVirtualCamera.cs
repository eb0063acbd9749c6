// Stand-in for Cinemachine (Cinemachine): plain. The virtual camera only keeps what it follows.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
    }
}
