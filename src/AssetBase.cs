using UnityEngine;
using System;
using System.IO;

/// <summary>
/// One downloadable bundle (a car or a map). Local bundles ship under streaming assets; Server
/// bundles are fetched from downloadBaseUrl into the persistent data folder, and unpacked there
/// when Var.DOWNLOAD_zip_file is set.
/// </summary>
public class AssetBase
{
	/// <summary>
	/// Base of every download url. The game's CDN by default; a host or test points it elsewhere.
	/// </summary>
	public static string downloadBaseUrl = Var.DOWNLOAD_URL;

	public string name;
	public string nameFull;
	public string namePath;
	public string namePathZip;
	public string url;
	public AssetType type;
	public ErrorCode errorCode = ErrorCode.OK;
	public float downloadProgress;
	public WWW downloadThread;
	public bool isLoaded;
	public Action<AssetBase> onFinish;

	private bool isDecompressFinish = false;

	public bool IsDownloadSuccess { get; set; }
	public bool IsDownloading { get; set; }
	public bool IsRemoveFromQueueNeed { get; set; }

	public bool IsZipFile
	{
		get { return Var.DOWNLOAD_zip_file; }
	}

	public bool IsDecompressFinish
	{
		get { return isDecompressFinish; }
	}

	/// <summary>
	/// Call after name, nameFull and type are set.
	/// </summary>
	public void Init()
	{
		namePath = Application.persistentDataPath + "/" + nameFull;
		namePathZip = namePath + ".zip";
		url = downloadBaseUrl + nameFull;
		isLoaded = type == AssetType.Local || File.Exists(namePath);
	}

	public void UpdateDownloadProgress()
	{
		if (downloadThread != null)
		{
			downloadProgress = downloadThread.progress;
		}
	}

	/// <summary>
	/// Unpacks namePathZip into namePath, drops the packed file and finishes.
	/// </summary>
	public void StartDecompress()
	{
		isDecompressFinish = false;
		FileDecompress decompress = new FileDecompress(namePathZip, namePath, OnDecompressFinish);
		decompress.DecompressFileLZMA();
	}

	void OnDecompressFinish(bool ok)
	{
		Debug.Log("decompress finished: " + name + " " + ok);
		if (!ok)
		{
			errorCode = ErrorCode.Failed;
			IsDownloadSuccess = false;
		}
		Utils.DeleteFile(namePathZip);
		isDecompressFinish = true;
		OnFinished();
	}

	public void OnFinished()
	{
		isLoaded = errorCode == ErrorCode.OK && File.Exists(namePath);
		Debug.Log("asset finished: " + name + " " + errorCode);
		if (onFinish != null)
		{
			onFinish(this);
		}
	}
}
