/*
 * Holds one sorting label's inspector references, its button, arrow transform and sorting type,
 * and exposes them read-only.
 */
using ElleLia.VF.Items.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Inventory.Presentation
{
    public class ItemSortingLabelRef: MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Transform _arrow;
        [SerializeField] private ItemSortingType _sorting;

        public Button Button => _button;
        public Transform Arrow => _arrow;
        public ItemSortingType Sorting => _sorting;
    }
}
