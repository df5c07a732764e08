/*
 * Serializable wrapper for server master data rows, cached as JSON by AssetLoadManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// サーバーからのデータ.
/// </summary>
[Serializable]
public class SrvData
{
	public List<MstSrv> dataList;
}
