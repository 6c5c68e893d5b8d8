// Stand-in for the OffScreenIndicator asset (Greyman): it keeps the targets it would point arrows at;
// the arrows themselves are not drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Greyman
{
    public class OffScreenIndicator : MonoBehaviour
    {
        public List<Transform> targets = new List<Transform>();

        public void AddIndicator(Transform target, int indicatorID)
        {
            if (!targets.Contains(target)) targets.Add(target);
        }

        public void RemoveIndicator(Transform target) { targets.Remove(target); }
    }
}
