using UnityEngine;

// 캐릭터에 걸린 버프 요소 하나 (CONT 요소는 uid 로 찾는다)
public class BuffElementData
{
	public int uid;
	public int idBuff;
	public int idBuffElement;
	public int skillIndex;
	public CharacterBase from;
	public double param;
	public bool isImmune;
	public Coroutine coroutine;

	public string buffText
	{
		get { return Datatable.Inst.GetBuffElementText(idBuffElement); }
	}
}
