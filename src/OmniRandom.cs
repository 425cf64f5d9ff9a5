using UnityEngine;

/// <summary>
/// 線形合同法による乱数
/// </summary>

public class OmniRandom {

    /// <summary>
    /// 最大値
    /// </summary>
    public static int RANDMAX = 2147483646;

    /// <summary>
    /// 乗数
    /// </summary>
    public static int A = 16807;

    /// <summary>
    /// 法
    /// </summary>
    public static int M = 2147483647;

    /// <summary>
    /// 演算用
    /// </summary>
    public static int q = 127773;

    /// <summary>
    /// 演算用
    /// </summary>
    public static int r = 2836;

    /// <summary>
    /// 現在の乱数計算値
    /// </summary>
    private int next = 1;

    /// <summary>
    /// 設定された初期シード
    /// </summary>
    private int sInitSeed = 1;

    /// <summary>
    /// InitSeed
    /// </summary>
    public void InitSeed(int sSeed)
    {
        // Zero and negative seeds are ignored because a zero state would make every later value
        // zero.
        if (sSeed <= 0)
        {
            return;
        }

        next = sSeed;
        sInitSeed = sSeed;
    }

    /// <summary>
    /// 乱数の取得
    /// </summary>
    public int RangeInt(int sMin, int sMax)
    {
        // Schrage's method for next = A * next mod M without 32-bit overflow, since q = M / A and
        // r = M % A.
        next = A * (next % q) - r * (next / q);

        if (next < 0)
        {
            next += M;
        }

        // The result is inclusive of both bounds, e.g. RangeInt(1, 6) gives next % 6 + 1. sMax
        // must be at least sMin, or the modulus is zero or negative.
        int result = next % (sMax - sMin + 1);
        result += sMin;

        return result;
    }

    /// <summary>
    /// 乱数の設定初期値の状態を取得
    /// </summary>
    public int GetInitSeed()
    {
        return sInitSeed;
    }

    /// <summary>
    /// 直前の乱数計算値の状態を取得
    /// </summary>
    public int GetIterateSeed()
    {
        return next;
    }

    /// <summary>
    /// 次の乱数計算用シードの状態を設定
    /// </summary>
    public void SetIterateSeed(int sNewSeed)
    {
        // Allows a sequence to be resumed from a value saved with GetIterateSeed; unlike InitSeed,
        // no range check is made.
        next = sNewSeed;
    }
}
