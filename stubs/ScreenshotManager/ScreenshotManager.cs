// Stand-in for the screenshot-to-photo-album plug-in's ScreenshotManager: saves a picture of the
// screen into an album. There is no screen to capture, so a blank placeholder picture is written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

/// <summary>
/// Save (run as a coroutine) waits for the frame to be drawn, writes a blank 1x1 white PNG into the
/// album folder (the album name under Application.persistentDataPath), then raises
/// ScreenshotFinishedSaving. A name already taken in the album gets a number (name_1.png ...), so
/// pictures accumulate like photos do.
/// </summary>
public static class ScreenshotManager
{
	#region Fields
	private static readonly List<string> s_savedPaths = new List<string>();
	#endregion

	#region Events
	/// <summary>
	/// Raised when a picture has been written to its album.
	/// </summary>
	public static event Action ScreenshotFinishedSaving;
	#endregion

	#region Save
	/// <summary>
	/// Saves the picture after the current frame. InCallback is kept for the plug-in's call shape;
	/// ScreenshotFinishedSaving is raised either way. On a write error nothing is raised.
	/// </summary>
	public static IEnumerator Save(string InFileName, string InAlbumName, bool InCallback)
	{
		// The capture is taken once the frame has been drawn.
		yield return null;

		string _path;
		try
		{
			string _folder = Path.Combine(Application.persistentDataPath, InAlbumName);
			Directory.CreateDirectory(_folder);
			_path = FreePath(_folder, InFileName);
			File.WriteAllBytes(_path, EncodeBlankPng(1, 1));
		}
		catch (Exception _error)
		{
			if (_error is IOException || _error is UnauthorizedAccessException || _error is ArgumentException)
			{
				Debug.LogError("ScreenshotManager: could not save " + InFileName + ": " + _error.Message);
				yield break;
			}
			throw;
		}

		s_savedPaths.Add(_path);
		if (ScreenshotFinishedSaving != null)
		{
			ScreenshotFinishedSaving();
		}
	}

	/// <summary>
	/// The file name in the folder, numbered when that name is taken.
	/// </summary>
	private static string FreePath(string InFolder, string InFileName)
	{
		string _name = Path.GetFileNameWithoutExtension(InFileName);
		string _extension = Path.GetExtension(InFileName);
		if (string.IsNullOrEmpty(_extension))
		{
			_extension = ".png";
		}
		string _path = Path.Combine(InFolder, _name + _extension);
		for (int i = 1; File.Exists(_path); i++)
		{
			_path = Path.Combine(InFolder, _name + "_" + i + _extension);
		}
		return _path;
	}
	#endregion

	#region PNG
	/// <summary>
	/// A white RGB picture of the given size as PNG bytes.
	/// </summary>
	private static byte[] EncodeBlankPng(int InWidth, int InHeight)
	{
		// Raw scanlines: filter byte 0, then 3 bytes (RGB) per pixel.
		int _stride = 1 + InWidth * 3;
		byte[] _raw = new byte[_stride * InHeight];
		for (int y = 0; y < InHeight; y++)
		{
			_raw[y * _stride] = 0;
			for (int x = 1; x < _stride; x++)
			{
				_raw[y * _stride + x] = 255;
			}
		}

		byte[] _compressed;
		using (MemoryStream _zlibBytes = new MemoryStream())
		{
			using (ZLibStream _zlib = new ZLibStream(_zlibBytes, CompressionLevel.Optimal, true))
			{
				_zlib.Write(_raw, 0, _raw.Length);
			}
			_compressed = _zlibBytes.ToArray();
		}

		using (MemoryStream _png = new MemoryStream())
		{
			_png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

			byte[] _header = new byte[13];
			WriteBigEndian(_header, 0, (uint)InWidth);
			WriteBigEndian(_header, 4, (uint)InHeight);
			_header[8] = 8;  // bit depth
			_header[9] = 2;  // colour type: RGB
			_header[10] = 0; // compression
			_header[11] = 0; // filter
			_header[12] = 0; // interlace
			WriteChunk(_png, "IHDR", _header);
			WriteChunk(_png, "IDAT", _compressed);
			WriteChunk(_png, "IEND", new byte[0]);
			return _png.ToArray();
		}
	}

	private static void WriteChunk(Stream InStream, string InType, byte[] InData)
	{
		byte[] _length = new byte[4];
		WriteBigEndian(_length, 0, (uint)InData.Length);
		InStream.Write(_length, 0, 4);

		byte[] _typeAndData = new byte[4 + InData.Length];
		Encoding.ASCII.GetBytes(InType, 0, 4, _typeAndData, 0);
		Buffer.BlockCopy(InData, 0, _typeAndData, 4, InData.Length);
		InStream.Write(_typeAndData, 0, _typeAndData.Length);

		byte[] _crc = new byte[4];
		WriteBigEndian(_crc, 0, Crc32(_typeAndData));
		InStream.Write(_crc, 0, 4);
	}

	private static void WriteBigEndian(byte[] InBuffer, int InOffset, uint InValue)
	{
		InBuffer[InOffset] = (byte)(InValue >> 24);
		InBuffer[InOffset + 1] = (byte)(InValue >> 16);
		InBuffer[InOffset + 2] = (byte)(InValue >> 8);
		InBuffer[InOffset + 3] = (byte)InValue;
	}

	/// <summary>
	/// CRC-32 (polynomial 0xEDB88320) as PNG chunks use it.
	/// </summary>
	private static uint Crc32(byte[] InData)
	{
		uint _crc = 0xFFFFFFFF;
		for (int i = 0; i < InData.Length; i++)
		{
			_crc ^= InData[i];
			for (int bit = 0; bit < 8; bit++)
			{
				_crc = (_crc & 1) != 0 ? (_crc >> 1) ^ 0xEDB88320 : _crc >> 1;
			}
		}
		return _crc ^ 0xFFFFFFFF;
	}
	#endregion
}
