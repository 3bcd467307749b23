/*
 * Supplies the prefab path for the loading window and adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public sealed class WndLoading : Window<WndLoading>
    {
        public override string PrefabName { get { return "UI/WndLoading"; } }

    }
}
