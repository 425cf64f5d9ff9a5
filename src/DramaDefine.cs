/// <summary>
/// シーンID
/// </summary>
public class DramaDefine
{
  /// <summary>
  /// Each constant is an int drama id. The S-number groups keep their ids inside their own hundred
  /// range, so the S600 group runs from 600 to 620 and the S900 group from 900 to 913.
  /// </summary>
  public const int DramaID_S001_Opening = 10;
  public const int DramaID_S001_Home = 20;
  public const int DramaID_S001_Battle = 30;

  public const int DramaID_S400_Home = 400;
  public const int DramaID_S400_Hero = 405;
  public const int DramaID_S400_HeroMerge = 410;
  
  public const int DramaID_S500_Battle = 500;

  public const int DramaID_S600_Home = 600;
  public const int DramaID_S600_FieldTOP = 609;
  public const int DramaID_S600_Field = 610;
  public const int DramaID_S600_Stage = 611;
  public const int DramaID_S600_Battle = 620;

  public const int DramaID_S700_Home = 700;
  public const int DramaID_S700_Gacha = 710;

  public const int DramaID_S800_Hero = 800;
  public const int DramaID_S800_HeroDeck = 810;

  public const int DramaID_S900_Field = 900;
  public const int DramaID_S900_SpField = 910;
  public const int DramaID_S900_SoloField = 911;
  public const int DramaID_SoloField_Lead_FirstStage = 912;
  public const int DramaID_SoloStage_Lead_FirstStage = 913;

  /// <summary>
  /// Ids from 1001 on carry no S-number and sit above the S900 range, so they cannot collide with
  /// it.
  /// </summary>
  public const int DramaID_Shop = 1001;

  public const int DramaID_Menu = 1002;

  public const int DramaID_Ex = 1004;

  /// <summary>
  /// This pair is laid out like the 912 and 913 pair: a field id followed by a stage id one higher.
  /// </summary>
  public const int DramaID_SPField_Lead_ShamBattle = 1007;
  public const int DramaID_SPStage_Lead_ShamBattle = 1008;
}
