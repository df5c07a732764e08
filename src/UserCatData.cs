/*
 * A serializable record of one owned cat. Initialize and Erase reset most of its fields, and
 * ConvertToString joins all of them into one underscore-separated string.
 */
using System;

[Serializable]
public class UserCatData : UserDataBase
{
	/// <summary>
	/// Values of size: 0 is drawn at full scale, any other value at 0.75 (a kitten, or a cat grown small).
	/// </summary>
	public enum Size
	{
		Middle = 1,
	}

	public int catNo;
	public int identity;//unique
	public string name;
	public int useFlag;
	public int stroke;
	public int charm;//魅了レベル
	public int size;//大きさの感じ
	public int mix;
	public double wait;
	public int effectId;//特殊効果の種類
	public int effectIdentity;
	public int typeSort;//猫タイプ
	public int value1;
	public int value2;

	public UserCatData()
	{
	}

	public UserCatData(int itemNo, int identity, int useFlag, int typeSort)
	{
		this.catNo = itemNo;
		this.identity = identity;
		this.useFlag = useFlag;
		this.typeSort = typeSort;
	}

	public void Initialize()
	{
		// Initialize and Erase differ only in the useFlag they write, -1 or -2. Neither touches
		// catNo, identity, typeSort, value1 or value2.
		this.useFlag = -1;
		this.name = string.Empty;
		this.stroke = 0;
		this.charm = 0;
		this.size = 0;
		this.mix = 0;
		this.wait = 0;
		this.effectId = 0;
		this.effectIdentity = 0;
	}

	public void Erase()
	{
		this.useFlag = -2;
		this.name = string.Empty;
		this.stroke = 0;
		this.charm = 0;
		this.size = 0;
		this.mix = 0;
		this.wait = 0;
		this.effectId = 0;
		this.effectIdentity = 0;
	}

	public override string ConvertToString()
	{
		string work = catNo.ToString();
		work += "_" + identity.ToString();
		work += "_";
		// A null or empty name leaves an empty slot between two underscores, so the string still
		// has the same number of parts.
		if (!string.IsNullOrEmpty(name))
		{
			work += name;
		}
		work += "_" + useFlag.ToString();
		work += "_" + stroke.ToString();
		work += "_" + charm.ToString();//魅了レベル
		work += "_" + size.ToString();//大きさの感じ
		work += "_" + mix.ToString();//mix
		// wait is a double, but it is truncated to an int here, so 12.9 is written as 12.
		work += "_" + ((int)wait).ToString();
		work += "_" + effectId.ToString();//特殊効果の種類
		work += "_" + effectIdentity.ToString();
		work += "_" + typeSort;
		work += "_" + value1;
		work += "_" + value2;

		return work;
	}
}
