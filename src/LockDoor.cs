/*
 * Holds a lock's inspector settings: whether it opens by key or by score, its grid position, an
 * area shape picked from fixed masks, the blocks tied to it and the sprites drawn for it. It has
 * no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockDoor : MonoBehaviour
{

	public enum LockType
	{
    	Key,
    	Score,
    }

    public enum FieldType
	{
		Square2,
		Square3,
		Cross3,
		Cross4,
	}

	private static readonly int[,]	square2Field	= new int[,]
	{
		{ 1, 1 },
		{ 1, 1 },
	};
	private static readonly int[,]	square3Field	= new int[,]
	{
		{ 1, 1, 1 },
		{ 1, 1, 1 },
		{ 1, 1, 1 },
	};
	private static readonly int[,]	cross3Field	= new int[,]
	{
		{ 0, 1, 0 },
		{ 1, 1, 1 },
		{ 0, 1, 0 },
	};
	private static readonly int[,]	cross4Field	= new int[,]
	{
		{ 1, 0, 1, 0, 1 },
		{ 0, 1, 1, 1, 0 },
		{ 1, 1, 1, 1, 1 },
		{ 0, 1, 1, 1, 0 },
		{ 1, 0, 1, 0, 1 },
	};
	/// <summary>
	/// The masks are in the same order as FieldType, so element i is the mask for FieldType value
	/// i. The grids are 2x2, 3x3, 3x3 and 5x5.
	/// </summary>
	public static readonly List<int[,]>		fieldList	= new List<int[,]>
	{
		square2Field,
		square3Field,
		cross3Field,
		cross4Field,
	};

	public LockType					lockType;
	public List<SpriteRenderer>		lockFieldSpriteList	= new List<SpriteRenderer>();
	public SpriteRenderer			lockFieldSpriteBase;
	public FieldType				fieldType;
	public int						x;
	public int						y;
	public List<Block>				effectBlockList		= new List<Block>();
	public List<Block>				doorBlockList		= new List<Block>();
	public Block					startBlock;
	public int						needScore;

}
