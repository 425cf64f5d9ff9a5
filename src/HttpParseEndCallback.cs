/// <summary>
/// HTTP応答の解析終了通知. 解析したオブジェクト(応答クラスのインスタンス)を渡す.
/// </summary>
public delegate void HttpParseEndCallback( object data );
