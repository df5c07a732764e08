using UnityEngine;
using System;

// Inspector 上で呼ぶ関数を決めることができる
[Serializable]
public class CallMethod
{
	public	GameObject	target;			// コールする対象のゲームオブジェクト
	public	string		methodName;		// センドメッセージの関数名
	public	string		stringParam;	// 関数に渡す文字列

	/// <summary>
	/// Parameterless constructor for Unity serialization.
	/// </summary>
	public		CallMethod() {}
	public		CallMethod( GameObject	target, string methodName, string stringParam = "" )
	{
		this.target		= target;
		this.methodName	= methodName;
		this.stringParam	= stringParam;
	}

	/// <summary>
	/// メソッドを呼びます
	/// </summary>
	public	void	Send ()
	{
		// メソッドを呼ぶ
		Send( this.stringParam );
	}

	/// <summary>
	/// メソッドを文字列付きで呼びます
	/// </summary>
	/// <param name="stringParam">String parameter.</param>
	public	void	Send ( string stringParam )
	{
		// ターゲットが設定されていたら
		if( target != null )
		{
			// ターゲットにメッセージを送る
			target.SendMessage( methodName, stringParam, SendMessageOptions.DontRequireReceiver );
		}
	}
}
