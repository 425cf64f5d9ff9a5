/*
 * Derives from SpriteNumController and adds no members of its own.
 */
using UnityEngine;

public class BattleResultSpriteNum : SpriteNumController
{
}
