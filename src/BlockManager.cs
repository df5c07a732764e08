using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The puzzle board: the Block[,] grid indexed [y,x], touch and swap input, falling and refilling,
/// judging and releasing lines, the special blocks and the stage's goal counts.
/// </summary>
public class BlockManager : MonoBehaviour
{
	/// <summary>
	/// Block kinds: each value is the index of its Block.Attribute in blockAttributeList.
	/// </summary>
	public enum Type
	{
		Normal				= 0,
		SameColorRelease	= 2,
		Bomb				= 4,
		LineXRelease		= 6,
		LineYRelease		= 8,
		CrossRelease		= 10,
	}

	/// <summary>
	/// Boosters picked in the ready window, placed on the board when the stage starts.
	/// </summary>
	public static List<Type> startCreateBlocks = new List<Type>();
}
