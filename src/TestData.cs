/*
 * Holds fixed building and dress master records in static lists. The lists are built once, when
 * the class is first used, and every caller shares them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestData : MonoBehaviour
{
    /// <summary>
    /// Every entry uses the longest numeric overload, so each building has eventId 0, eventDisp 0,
    /// atlas 1 and an empty soundName. With money 10, salePrice is 1 for each building.
    /// </summary>
    public static List<MstBuilding> BuildingList = new List<MstBuilding>()
    {
new MstBuilding(472,  2,  2, 84,"b472",1,0,10,0,1,0,  2,0,  0,320, 1, 0, 0, 1),
new MstBuilding(473,  2,  2, 84,"b473",2,0,10,0,1,0,  2,0,  0,320, 1, 0, 0, 1),
new MstBuilding(474,  2,  2, 84,"b474",3,0,10,0,1,0,  2,0,  0,320, 1, 0, 0, 1),
new MstBuilding(475,  1,  8, 84,"b475",0,0,10,0,1,0,  1,0,  0,320, 1, 0, 0, 1),
new MstBuilding(476,  1,  8, 84,"b476",0,0,10,0,1,0,  1,0,  0,320, 1, 0, 0, 1),
new MstBuilding(477,  1,  8, 85,"b477",0,0,10,0,1,0,  1,0,  0,320, 1, 0, 0, 1),
new MstBuilding(478,  1,  8, 85,"b478",0,0,10,0,1,0,  1,0,  0,320, 1, 0, 0, 1),
new MstBuilding(479,  1,  8, 85,"b479",0,0,10,0,1,0,  1,0,  0,320, 1, 0, 0, 1)
    };

    /// <summary>
    /// Each dress is built with atlas 1.
    /// </summary>
    public static List<MstDress> DressList = new List<MstDress>()
    {
new MstDress(89,1),
new MstDress(90,1),
new MstDress(91,1),
new MstDress(92,1),
new MstDress(93,1),
new MstDress(94,1),
new MstDress(95,1),
new MstDress(96,1),
new MstDress(97,1),
new MstDress(98,1),
new MstDress(99,1),
new MstDress(100,1)
    };
}
