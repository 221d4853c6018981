/*
 * Holds an id with two integer values; for Illa_Items entries, v2 is the highest enhance level
 * reached.
 */
using UnityEngine;

[System.Serializable]
public class EffectValues
{
	public ushort ID;
	public int v1;
	public int v2;
	
	public EffectValues()
	{
		
	}
	
	public EffectValues(ushort id)
	{
		ID = id;
	}
	
	public EffectValues(ushort id, int v1)
	{
		ID = id;
		this.v1 = v1;
	}
	
	public EffectValues(ushort id, int v1, int v2)
	{
		ID = id;
		this.v1 = v1;
		this.v2 = v2;
	}
}
