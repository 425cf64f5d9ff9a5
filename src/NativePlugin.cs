/*
 * Answers device queries from the current machine using .NET calls: free space on the drive
 * holding persistentDataPath, managed heap size, GC-reported available memory, network
 * availability and clipboard text.
 */
using System;
using System.IO;

/// <summary>
/// 端末ネイティブ機能. この環境(PC)での素直な答えを返す.
/// </summary>
public static class NativePlugin
{
	/// <summary>
	/// 保存先ストレージの空き容量(KB)
	/// </summary>
	public static long GetStorageFreeKB()
	{
		try
		{
			DriveInfo drive = new DriveInfo( Path.GetPathRoot( Path.GetFullPath( UnityEngine.Application.persistentDataPath ) ) );
			// Converts bytes to KB by integer division; any failure to resolve the drive reports 0
			// instead of throwing.
			return drive.AvailableFreeSpace / 1024;
		}
		catch( Exception )
		{
			return 0;
		}
	}

	/// <summary>
	/// 使用中のヒープ(バイト)
	/// </summary>
	public static int GetUsedMemorySize()
	{
		// Clamped so a heap above int.MaxValue bytes does not wrap to a negative number.
		return (int)Math.Min( GC.GetTotalMemory( false ), int.MaxValue );
	}

	/// <summary>
	/// 端末のメモリ量(MB)
	/// </summary>
	public static int GetSystemMemorySize()
	{
		// Bytes are divided twice by 1024, so 8589934592 gives 8192.
		return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1024 / 1024);
	}

	/// <summary>
	/// ネットワークにつながっているか
	/// </summary>
	public static bool IsConnectNetwork()
	{
		return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
	}

	/// <summary>
	/// クリップボードに文字列を入れる
	/// </summary>
	public static void SetTextToClipboad( string text )
	{
		Clipboard.Text = text;
	}
}
