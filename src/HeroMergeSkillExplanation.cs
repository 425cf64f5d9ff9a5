/*
 * A merge-screen skill explanation that adds nothing to BaseHeroSkillExplanation.
 */
using UnityEngine;

public class HeroMergeSkillExplanation : BaseHeroSkillExplanation
{
}
