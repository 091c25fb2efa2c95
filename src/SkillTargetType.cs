/*
 * Skill target kinds: STT_NONE plus fourteen numbered values, STT_01 through STT_14.
 */
using UnityEngine;

public enum SkillTargetType
    {
        STT_NONE,
        STT_01,
        STT_02,
        STT_03,
        STT_04,
        STT_05,
        STT_06,
        STT_07,
        STT_08,
        STT_09,
        STT_10,
        STT_11,
        STT_12,
        STT_13,
        STT_14,
    };
