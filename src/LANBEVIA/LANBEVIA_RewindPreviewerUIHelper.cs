/*
 * Keeps per-hitbox world positions and rotations in parallel arrays, and scales one UI value into
 * the delay of every rewind previewer found at startup. A snapshot is filled from transforms or
 * from another snapshot. Both SetFrom overloads reuse the arrays when the count matches and
 * reallocate them only when it changes. The UI helper caches its previewers once in Start, so
 * UpdatePreviewers only reaches previewers that existed at that point.
 */
using UnityEngine;

namespace LANBEVIA
{
    public class HitboxSnapshot
    {
        /// <summary>
        /// Index i in positions and rotations refers to the same hitbox; both arrays always have
        /// hitboxCount entries once allocated.
        /// </summary>
        public Vector3[] positions;
        public Quaternion[] rotations;
        /// <summary>
        /// Decides in both SetFrom overloads whether the arrays can be reused or must be
        /// reallocated.
        /// </summary>
        int hitboxCount;

        public HitboxSnapshot(int newHitboxCount)
        {
            hitboxCount = newHitboxCount;
            positions = new Vector3[hitboxCount];
            rotations = new Quaternion[hitboxCount];
        }

        public HitboxSnapshot(Transform[] newHitboxes)
        {
            // On null or empty input the arrays stay unassigned and hitboxCount stays zero.
            if (newHitboxes == null || newHitboxes.Length == 0)
            {
                return;
            }

            hitboxCount = newHitboxes.Length;
            positions = new Vector3[hitboxCount];
            rotations = new Quaternion[hitboxCount];

            for (int i = 0; i < hitboxCount; i++)
            {
                positions[i] = newHitboxes[i].position;
                rotations[i] = newHitboxes[i].rotation;
            }
        }

        public void SetFrom(Transform[] source)
        {
            // Reallocating only on a size change lets repeated captures of the same rig reuse the
            // existing arrays.
            if (hitboxCount != source.Length)
            {
                hitboxCount = source.Length;
                positions = new Vector3[hitboxCount];
                rotations = new Quaternion[hitboxCount];
            }

            for (int i = 0; i < hitboxCount; i++)
            {
                positions[i] = source[i].position;
                rotations[i] = source[i].rotation;
            }
        }

        public void SetFrom(HitboxSnapshot source)
        {
            // After this check both snapshots have the same count, so the loop copies every
            // element and leaves no stale entries.
            if (source.hitboxCount != hitboxCount)
            {
                hitboxCount = source.hitboxCount;
                positions = new Vector3[hitboxCount];
                rotations = new Quaternion[hitboxCount];
            }

            for (int i = 0; i < source.hitboxCount; i++)
            {
                positions[i] = source.positions[i];
                rotations[i] = source.rotations[i];
            }
        }
    }

    public class RewindPreviewerUIHelper : MonoBehaviour
    {
        private RewindPreviewer[] previewers;

        [SerializeField]
        private float maxPreviewDelay = 5f;

        private void Start()
        {
            previewers = FindObjectsOfType<RewindPreviewer>();
        }

        public void UpdatePreviewers(float normalizedDelay)
        {
            for (int i = 0; i < previewers.Length; i++)
            {
                // Scales the normalized value by the serialized maximum; for example, 0.4 with the
                // default of 5 gives a delay of 2.
                previewers[i].timeDelay = (normalizedDelay * maxPreviewDelay);
            }
        }

    }
}
