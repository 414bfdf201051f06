/*
 * Rates the device once as a phoneLevel and turns that into a shader LOD limit and a quality
 * grade, which effect checks then read. init measures the screen against an 800 by 480 reference
 * and sets the level from screen size, a list of model strings, memory and API level, then calls
 * SetQuality. IsGoodPhone runs init on first use, while IsGalaxyY and GetEffectEnable read
 * whatever was set last.
 */
using UnityEngine;

public class GlobalDefine
{
    public const float STANDARD_SCREEN_WIDTH = 800.0f;
    public const float STANDARD_SCREEN_HEIGHT = 480.0f;

    public const int EFFECT_SkidSmoke = 1;
    public const int EFFECT_CarShadow = 2;
    public const int EFFECT_CarTailRender = 3;
    public const int EFFECT_SceneSmallObjs = 4;
    public const int EFFECT_SceneMediumObjs = 5;

    /// <summary>
    /// Starts at 4 until init sets it to 0, 1 or 2 through SetQuality.
    /// </summary>
    public static int QualityGrade = 4;
    public static int QualityGrade_ONE = 0;
    public static int QualityGrade_TWO = 1;
    public static int QualityGrade_THREE = 2;
    public static int QualityGrade_FOUR = 3;

    private static int phoneLevel = 5;//0-MIN, 5-MAX

    public static Vector2 screenScale;
    private static bool goodPhone = false;
    private static bool isgalaxyY = false;
    private static bool isInit = false;

    public static bool IsGoodPhone()
    {
        if (!isInit)
        {
            init(false);
        }
        return goodPhone;
    }

    public static bool IsGalaxyY()
    {
        return isgalaxyY;
    }

    /// <summary>
    /// Returns early after the first run unless force is true, which reruns every check.
    /// </summary>
    public static void init(bool force)
    {
        if (isInit && !force)
        {
            return;
        }

        Debug.Log("screen size: " + Screen.width + "  " + Screen.height + " " + Screen.orientation);
        isInit = true;
        // Scale against 800 by 480: a 1600 by 960 screen gives (2, 2).
        screenScale.x = Screen.width / STANDARD_SCREEN_WIDTH;
        screenScale.y = Screen.height / STANDARD_SCREEN_HEIGHT;

        phoneLevel = 5;
        // Screens narrower than 321 and shorter than 241 start at level 1 and are never marked
        // good.
        if (Screen.width < 321 && Screen.height < 241)
        {
            isgalaxyY = true;
            phoneLevel = 1;
        }
        else
        {
            isgalaxyY = false;
        }
        string model = Platform.GetPhoneModel();
        if (isgalaxyY || (model != null && (model.Equals("SCH-I535")
             || model.Equals("MT25i")
             || model.Equals("U8800+")
            || model.Equals("GT-P3110")
             )))
        {
            goodPhone = false;
            phoneLevel = Mathf.Min(2, phoneLevel);
        }
        else
        {
            goodPhone = true;
            // Memory below 150 gives level 2, above 300 with a width of at least 1080 gives 5, and
            // anything else gives 3.
            long memory = Platform.GetPhoneMemory();
            Debug.Log("globaldefine memory: " + memory);
            if (memory < 150)
            {
                phoneLevel = 2;
            }
            else if (memory > 300 && Screen.width >= 1080)
            {
                phoneLevel = 5;
            }
            else
            {
                phoneLevel = 3;
            }
        }
        int api_level = Platform.GetAPILevel();
        Debug.Log("globaldefine api_level: " + api_level);
        // The API level overrides in both directions: 9 or lower caps the level at 2, and 23 or
        // higher lifts it to at least 4, even for devices not marked good. For example, a listed
        // model at level 2 on API 23 ends at 4 and gets grade THREE.
        if (api_level <= 9)
        {
            phoneLevel = Mathf.Min(phoneLevel, 2);
        }
        else if (api_level >= 23)
        {
            phoneLevel = Mathf.Max(phoneLevel, 4);
        }
        Debug.Log("globaldefine goodPhone:" + goodPhone + " isgalaxyY: " + isgalaxyY + "  model:" + model + " phoneLevel:" + phoneLevel);
        // Shaders with a LOD above the global maximum are not used; levels 2 and below also turn
        // off anti-aliasing and pixel lights.
        if (phoneLevel <= 2)
        {
            Shader.globalMaximumLOD = 201;
            QualitySettings.antiAliasing = 0;
            QualitySettings.pixelLightCount = 0;
            SetQuality(QualityGrade_ONE);
        }
        else if (phoneLevel == 3)
        {
            Shader.globalMaximumLOD = 301;
            SetQuality(QualityGrade_TWO);
        }
        else
        {
            Shader.globalMaximumLOD = 301;
            SetQuality(QualityGrade_THREE);
        }
    }

    /// <summary>
    /// Only records the grade; no Unity quality setting is changed here.
    /// </summary>
    public static void SetQuality(int grade)
    {
        QualityGrade = grade;

        Debug.Log("set quality Grade: " + grade);
    }

    public static int GetQualityGrade()
    {
        return QualityGrade;
    }
    /// <summary>
    /// Each effect is on when the grade reaches its threshold. Car shadows need grade 0, so they
    /// are on at any grade init sets, and unknown types return false.
    /// </summary>
    public static bool GetEffectEnable(int type)
    {
        bool enable = false;
        switch (type)
	            {
            case EFFECT_CarShadow:
                enable = QualityGrade>=QualityGrade_ONE;
                break;
            case EFFECT_CarTailRender:
                enable = QualityGrade>=QualityGrade_TWO;
                break;
            case EFFECT_SceneSmallObjs:
                enable = QualityGrade>=QualityGrade_THREE;
                break;
            case EFFECT_SceneMediumObjs:
                enable = QualityGrade>=QualityGrade_TWO;
                break;
            case EFFECT_SkidSmoke:
                enable = QualityGrade>=QualityGrade_TWO;
                break;
	            }
        return enable;
    }
}
