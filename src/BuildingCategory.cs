/// <summary>
/// Building categories by the raw category number of the building table (MstBuilding.category),
/// unlike the 0-based MstData.BuildingCategory.
/// </summary>
public enum BuildingCategory
{
    Toy = 1,
    Furniture = 2,
    /// <summary>
    /// Wall and floor: one of each kind is enough.
    /// </summary>
    Unique = 3,
}
