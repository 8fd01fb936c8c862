// Stand-in for LANBEVIA lag compensation: the previewer that shows hitboxes rewound by a delay (keeps the delay only).
using UnityEngine;

namespace LANBEVIA
{
    public class RewindPreviewer : MonoBehaviour
    {
        public float timeDelay;
    }
}
