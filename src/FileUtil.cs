/*
 * Provides thin static wrappers over System.IO for reading, writing, listing and deleting files
 * and directories, plus a path formatter. A missing file is reported through the return value
 * instead of an exception: null bytes, an empty string, or the current time from TimeUtil. Paths
 * are joined with '/' throughout.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 各プラットフォームに依存しない形でファイル関連を管理するスタティッククラス
/// </summary>
public static class FileUtil {
	/// <summary>
	/// ファイルの読込
	/// </summary>
	static public byte[] Read( string path ){
		if( !File.Exists( path ) ){
			return null;
		}

		// Opens with FileShare.None and read-write access, so opening throws while another handle
		// holds the file. The whole file is read at once, so its length must fit in an int.
		FileStream file_stream = new FileStream( path, FileMode.Open, FileAccess.ReadWrite, FileShare.None );
		BinaryReader file_reader = new BinaryReader( file_stream );
		file_reader.BaseStream.Position = 0;
		byte[] data = file_reader.ReadBytes( (int)file_reader.BaseStream.Length );
		file_stream.Close();
		file_reader.Close();

		return data;
	}

	/// <summary>
	/// ファイルへの書き込み
	/// </summary>
	static public bool Write( byte[] data, string path, long timestamp = -1 ){
		if( data == null ){
        	// nullを経由することですべてのデータが消えてしまうので、消さない。
			return false;
		}
		// FileMode.Create truncates an existing file. Only errors from the write itself are caught
		// and turned into false; failures while opening the file propagate.
		FileStream file_stream = new FileStream( path, FileMode.Create, FileAccess.Write, FileShare.None );
		BinaryWriter file_writer = new BinaryWriter( file_stream );
		bool result = true;
		try{
			file_writer.Write( data );
		}catch (Exception){
			result = false;
		}
		file_stream.Close();
		file_writer.Close();
		return result;
	}

	/// <summary>
	/// テキストファイルの読込
	/// </summary>
	static public string ReadText( string path ){
		// A missing file and an empty file both give an empty string.
		if( !File.Exists( path ) ){
			return string.Empty;
		}
		Encoding enc = Encoding.GetEncoding( "utf-8" );
		StreamReader file_reader = new StreamReader( path, enc );
		string text = file_reader.ReadToEnd();
		file_reader.Close();
		return text;
	}

	static public bool WriteText( string text, string path, long timestamp = -1 ){
		Encoding enc = Encoding.GetEncoding( "utf-8" );
		// Overwrites any existing file because append is false, and reports true whenever no
		// exception is thrown.
		StreamWriter file_writer = new StreamWriter( path, false, enc );
		file_writer.Write( text );
		file_writer.Close();
		return true;
	}

	/// <summary>
	/// 指定されたファイルが存在しているかチェック
	/// </summary>
	static public bool ExistFile( string path ){
		return File.Exists( path );
	}

	/// <summary>
	/// 指定されたディレクトリが存在しているかチェック
	/// </summary>
	static public bool ExistDirectory( string dir ){
		return Directory.Exists( dir );
	}

	/// <summary>
	/// ディレクトリを作成
	/// </summary>
	static public void CreateDirectory( string root, string[] dir_array = null ){
		// Builds each level cumulatively: root "r" with ["a","b"] creates r, then r/a, then r/a/b.
		string path = root;
		Directory.CreateDirectory( path );
		if( dir_array != null ){
			for( int i = 0; i < dir_array.Length; i++ ){
				path = path + "/" + dir_array[i];
				Directory.CreateDirectory( path );
			}
		}
	}

	/// <summary>
	/// 指定したディレクトリを削除
	/// </summary>
	static public void DeleteDirectory( string dir ){
		if( ExistDirectory( dir ) ){
			// Deletes recursively, including all contents.
			Directory.Delete( dir, true );
		}
	}

	/// <summary>
	/// 指定したファイルを削除
	/// </summary>
	static public void DeleteFile( string file_path ){
		if( ExistFile( file_path ) ){
			File.Delete( file_path );
		}
	}

	/// <summary>
	/// 指定したディレクトリ配下に存在するファイルのパスを取得する
	/// </summary>
	static public void GetAllFiles( string dir, ref List<string> file_list ){
		// Works depth-first: a directory's own files are appended before those of its
		// subdirectories. Results go into the caller's list, which must be non-null.
		if( !ExistDirectory( dir ) ){
			return;
		}
		string[] files = Directory.GetFiles( dir );
		if( files != null ){
			for( int i = 0; i < files.Length; i++ ){
				file_list.Add( files[i] );
			}
		}
		string[] dirs = Directory.GetDirectories( dir );
		if( dirs != null ){
			for( int i = 0; i < dirs.Length; i++ ){
				GetAllFiles( dirs[i], ref file_list );
			}
		}
	}

	/// <summary>
	/// ファイルの作成日時を取得する
	/// </summary>
	static public DateTime GetCreateTime( string path ){
		if( !ExistFile( path ) ){
			// This method and the two below return the current time for a missing file instead of
			// throwing.
			return TimeUtil.Now;
		}
		return File.GetCreationTime( path );
	}

	/// <summary>
	/// ファイルの更新日時を取得する
	/// </summary>
	static public DateTime GetUpdateTime( string path ){
		if( !ExistFile( path ) ){
			return TimeUtil.Now;
		}
		return File.GetLastWriteTime( path );
	}

	/// <summary>
	/// ファイルの最終アクセス日時を取得する
	/// </summary>
	static public DateTime GetLastAccessTime( string path ){
		if( !ExistFile( path ) ){
			return TimeUtil.Now;
		}
		return File.GetLastAccessTime( path );
	}

	/// <summary>
	/// xnx ⇒ Xnxに変換
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	static public string ConvertCamelPath( string path ){
		if( path == null ){
			return null;
		}
		// Only directory segments change, and the final segment is kept as is. A segment
		// containing underscores has each part title-cased and the underscores dropped, so
		// "my_dir/sub/file_a.txt" becomes "MyDir/sub/file_a.txt". A path without '/' is returned
		// unchanged.
		string[] dirs = path.Split( '/' );
		if( dirs.Length <= 1 ){
			return path;
		}
		string string_path = string.Empty;
		TextInfo text_info = CultureInfo.CurrentCulture.TextInfo;
		for( int i = 0; i < dirs.Length - 1; i++ ){
			if( string_path != string.Empty ){
				string_path += "/";
			}
			string str = dirs[i];
			string[] split_list = str.Split( '_' );
			if( split_list.Length > 1 ){
				for( int j = 0; j < split_list.Length; j++ ){
					string_path += text_info.ToTitleCase( split_list[j] );
				}
			}else{
				string_path += split_list[0];
			}
		}
		string_path = string_path + "/" + dirs[dirs.Length - 1];

		return string_path;
	}
}
