// Stands in for UnityEngine.Rendering.SortingGroup: holds its sorting order.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
