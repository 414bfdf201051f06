/*
 * Keeps a list of shader parameter records keyed by index. The list is loaded from the
 * shaderDataNew text resource when the singleton is first accessed. Callers look records up by
 * index, ask for an unused index and save records, and each save rewrites the whole list to
 * Assets/Resources/shaderDataNew.txt. The text holds a count on the first line, then nine lines
 * per record in field order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ShaderParametersNew
{
	public int index;
	public Color mainColor;
	public Color specColor;
	public Vector2 specOffset;
	public float specRange;
	public float shininess;
	public float reflAmount;
	public float rimPower;
	public float shlightingScale;
}

public class ShaderDataNewManager
{
	/// <summary>
	/// Lines per record. This must match the nine fields that LoadData reads and SaveData writes,
	/// or records shift.
	/// </summary>
	public const int ITEM_COUNT = 9;
	private static ShaderDataNewManager _instance;

    private List<ShaderParametersNew> shaderDataList = new List<ShaderParametersNew>();

    StreamWriter writer;
	public static string fileName = "shaderDataNew";

	public static string filePath = "Assets/Resources/" + fileName + ".txt";

    StreamReader reader ;

    private string setupFileText = string.Empty;

    /// <summary>
    /// The constructor is private, so instances come only from Instance, which creates one on first
    /// access. Construction loads the data at once.
    /// </summary>
    private ShaderDataNewManager()
    {
        if (_instance != null)
        {
            Debug.LogWarning("Already has ShaderDataManager object.");
            return;
        }

        _instance = this;
        LoadData();
    }
    public static ShaderDataNewManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShaderDataNewManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Linear search that returns the first record with that index, or null.
    /// </summary>
    public ShaderParametersNew GetShaderParameter(int index)
    {
        for (int i = 0; i < shaderDataList.Count; i++)
        {
            if (shaderDataList[i].index == index)
            {
                return shaderDataList[i];
            }
        }

		return null;
    }

	public bool HaveShaderParameter(int index)
	{		
        for (int i = 0; i < shaderDataList.Count; i++)
		{
			if (shaderDataList[i].index == index)
			{
				return true;
			}
		}

		return false;
	}
	

    /// <summary>
    /// Starts at count + 1 and steps up past used indices. With indices 1, 2 and 4 it tries 4, then
    /// returns 5. Gaps below count + 1 are never returned: indices 2 and 3 give 4.
    /// </summary>
    public int GetAvailableColorIndex()
	{
		int count = shaderDataList.Count;

		int colorIndex = count + 1;

		while (true)
		{
			bool found = true;
			for (int i = 0; i < count; i++)
			{
				if (shaderDataList[i].index == colorIndex)
				{
					found = false;
					break;
				}
			}

			if (found == false)
			{
				colorIndex++;
			}
			else
			{
				break;
			}
		}

		return colorIndex;
    }

    /// <summary>
    /// A record with an existing index is removed and the new one appended, so it moves to the end.
    /// Each call rewrites the file.
    /// </summary>
    public void SaveParameter(ShaderParametersNew item)
    {
		if (item == null)
			return;

        //check if colorIndex already exist
        bool alreadyExist=false;
        for(int i=0; i < shaderDataList.Count; i++)
        {
			if(shaderDataList[i].index == item.index)
			{
				alreadyExist = true;
				break;
			}
        }

		if(!alreadyExist)
		{
			shaderDataList.Add(item);
	        SaveData();
		}
		else
		{
			Debug.Log("colorIndex=" + item.index + "is already exist!, replacing it now!");
			for(int i=0; i<shaderDataList.Count; i++)
			{
				if(shaderDataList[i].index == item.index)
				{
					shaderDataList.RemoveAt(i);
					break;
				}
			}
			
			shaderDataList.Add(item);
			SaveData();			
		}
	}

    private void LoadData()
    {
        XLoadFromFile(true);

        string[] lines = setupFileText.Split("\n"[0]);

        shaderDataList.Clear();

        if (lines.Length <= 1)
            return;

        int length = int.Parse(lines[0]);

		int j;
        for (int i=0; i<length; i++)
        {
            ShaderParametersNew item = new ShaderParametersNew();
            j = i * ITEM_COUNT + 1;
            item.index = Utils.parseInt(lines[j]);
            item.mainColor = Utils.StringToColor(lines[j+1]);
            item.specColor = Utils.StringToColor(lines[j+2]);
            item.specOffset = Utils.StringToVector2(lines[j+3]);
            item.specRange = Utils.parseFloat(lines[j+4]);
            item.shininess = Utils.parseFloat(lines[j+5]);
            item.reflAmount = Utils.parseFloat(lines[j+6]);
            item.rimPower = Utils.parseFloat(lines[j+7]);
            item.shlightingScale = Utils.parseFloat(lines[j+8]);

            shaderDataList.Add(item);
        }
    }

    private void SaveData()
	{
		int shaderCount = shaderDataList.Count;
		string[] lines = new string[shaderCount * ITEM_COUNT + 1];

		lines[0] = string.Empty + shaderCount;

		int j;
		for(int i=0; i<shaderDataList.Count; i++)
		{
            ShaderParametersNew item = shaderDataList[i];
			
			j = i * ITEM_COUNT + 1;

            lines[j] = string.Empty + item.index;
            lines[j+1] = Utils.ColorToString(item.mainColor);
            lines[j+2] = Utils.ColorToString(item.specColor);
            lines[j+3] = Utils.Vector2ToString(item.specOffset);
            lines[j + 4] = string.Empty + item.specRange;
            lines[j + 5] = string.Empty + item.shininess;
            lines[j + 6] = string.Empty + item.reflAmount;
            lines[j + 7] = string.Empty + item.rimPower;
            lines[j + 8] = string.Empty + item.shlightingScale;
        }

		setupFileText = string.Empty;
		for(int i=0; i<lines.Length; i++)
		{
			lines[i] = lines[i] + "\n";
			setupFileText += lines[i];
		}

		XSaveToFile(filePath);

		Debug.Log("save success!");
	}

	bool XLoadFromFile(bool checkIfNotExist)
	{
		try
		{
			// A missing resource makes asset null, so reading text throws. The catch logs it and
			// the method returns false.
			TextAsset asset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
			setupFileText = asset.text;

			return true;					
		}
		catch(System.Exception e)
		{
			Debug.Log(e.StackTrace);
		}
		return false;
	}


	bool XSaveToFile(string filePath)
	{
		// Overwrites the whole file. Write errors are not caught here.
		File.WriteAllText(filePath, setupFileText);
		return true;
	}
}
