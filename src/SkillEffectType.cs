/*
 * Skill effect kinds: none plus eleven numbered values.
 */
using UnityEngine;

public enum SkillEffectType
{
	SET_NONE,
	SET_01,
	SET_02,
	SET_03,
	SET_04,
	SET_05,
	SET_06,
	SET_07,
	SET_08,
	SET_09,
	SET_10,
	SET_11,
};
