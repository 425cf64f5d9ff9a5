/*
 * Holds shared display constants: a five-value rarity enum, three circle colors, and a five-row,
 * three-column table of particle colors. Each row of the table has a top, middle and bottom entry,
 * and the last two rows hold identical colors.
 */
using UnityEngine;

public class EventDefine
{
    /// <summary>
    /// Values start at 0 and rise by one, so N_HN is 0 and L_GOD is 4.
    /// </summary>
    public enum eEventRarity
    {
        N_HN = 0,
        R,
        SR_SSR,
        GOD,
        L_GOD,
    }
    /// <summary>
    /// Channels are byte values divided by 255 to fit Unity's 0–1 Color range. For example, red is
    /// 67/255 ≈ 0.26, and alpha 1 is fully opaque.
    /// </summary>
    public readonly static Color CircleGreen	= new Color( 67.0f / 255.0f, 1.0f, 58.0f / 255.0f, 1.0f);
    public readonly static Color CircleBlue		= new Color( 13.0f / 255.0f, 98.0f / 255.0f, 1.0f, 1.0f);
    /// <summary>
    /// Pure red is written directly in 0–1 units, so no division is needed.
    /// </summary>
    public readonly static Color CircleRed		= new Color( 1.0f, 0.0f, 0.0f, 1.0f);

	//白　白　白
	//黄　緑　白
	//青　水　白
	//赤　赤　白
	//赤　紫　白
    public readonly static Color[,] ParticleColor = new Color[,]
    {
        { new Color(155.0f / 255.0f,		255.0f / 255.0f,	  34.0f / 255.0f,	100.0f / 255.0f),	// (3段めの一番上）N	
			new Color(162.0f / 255.0f,		255.0f / 255.0f,	 98.0f / 255.0f,	 1.0f),						// (3段めの真ん中）Hrn
			new Color(162.0f / 255.0f,	 	255.0f / 255.0f,	 98.0f / 255.0f,	155.0f / 255.0f)},		    // (3段めの一番下）HN

        { new Color(144.0f / 255.0f, 		139.0f / 255.0f, 	255.0f / 255.0f, 	155.0f / 255.0f),			// (2段めの一番上）R
            new Color(	 88.0f / 255.0f, 	255.0f / 255.0f, 	248.0f / 255.0f, 	 1.0f), 					// (2段めの真ん中）SR
            new Color(126.0f / 255.0f, 		255.0f / 255.0f, 	250.0f / 255.0f, 	155.0f / 255.0f)},          // (2段めの一番下）SSR

        { new Color(255.0f / 255.0f, 	   144.0f / 255.0f, 	144.0f / 255.0f, 	200.0f / 255.0f),           // (1段めの一番上）Ur
            new Color(255.0f / 255.0f, 	    88.0f / 255.0f, 	112.0f / 255.0f, 	 1.0f),                     // (1段めの真ん中）L
            new Color(255.0f / 255.0f, 	   126.0f / 255.0f, 	145.0f / 255.0f,	200.0f / 255.0f)},          // (1段めの一番下）UR

        { new Color(255.0f / 255.0f, 	   144.0f / 255.0f, 	228.0f / 255.0f, 	200.0f / 255.0f),           // (1段めの一番上）Ur
            new Color(218.0f / 255.0f,	 	88.0f / 255.0f, 	255.0f / 255.0f, 	 1.0f),                     // (1段めの真ん中）L
            new Color(255.0f / 255.0f,	   126.0f / 255.0f,	 	241.0f / 255.0f,	200.0f / 255.0f)},          // (1段めの一番下）UR

        { new Color(255.0f / 255.0f, 	   144.0f / 255.0f, 	228.0f / 255.0f, 	200.0f / 255.0f),           // (1段めの一番上）Ur
            new Color(218.0f / 255.0f,	 	88.0f / 255.0f, 	255.0f / 255.0f, 	 1.0f),                     // (1段めの真ん中）L
            new Color(255.0f / 255.0f,	   126.0f / 255.0f,	 	241.0f / 255.0f,	200.0f / 255.0f)}           // (1段めの一番下）UR
    };

}
