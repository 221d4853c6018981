using UnityEngine;

/// <summary>
/// 效果類別 (EffectData.Kind)
/// </summary>
public enum eEffectKind
{
	AtkInterval = 1,
	Damage,
	GetMoney,
	GetExp,
}
