/*
 * Skill continuation kinds: none plus ten numbered values, SCT_01 through SCT_10.
 */
using UnityEngine;

public enum SkillContinueType
    {
        SCT_NONE,
        SCT_01,
        SCT_02,
        SCT_03,
        SCT_04,
        SCT_05,
        SCT_06,
        SCT_07,
        SCT_08,
        SCT_09,
        SCT_10,
    };
