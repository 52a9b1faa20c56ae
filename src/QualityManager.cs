/*
 * Adjusts lab lighting to the Unity quality level that AutoQualityChooser picks from the frame
 * rate. Init adds and configures the chooser and a frame-rate counter on the main camera, and
 * caches the lab's lights and the ground renderer. Update polls the quality level periodically
 * and, when it changes, maps it to High, Medium or Low. These set light shadows; Medium and Low
 * also lower the chooser's acceptable frame rate, and Low swaps a ground material's shader.
 */
using net.krej.AutoQualityChooser;
using net.krej.AutoQualityChooser.Single;
using RalvoRo;
using RalvoRo.Player.Logic;
using UnityEngine;

public class QualityManager : SingletonMono<QualityManager>
{
    public enum QualityLevel
    {
        None,
        High,
        Medium,
        Low
    }

    /// <summary>
    /// Starts as None, so the first mapped level always applies its changes.
    /// </summary>
    QualityLevel CurrentLevel;
    /// <summary>
    /// -1 matches no quality level, so the first poll always calls OnQualityChange.
    /// </summary>
    private int _LastQualityLevel = -1;

    private MeshRenderer _GroundMeshRender;

    private Light[] Lights;

    public void Init()
    {
        if (Camera.main != null)
        {
            GameObject maingo = Camera.main.gameObject;
            FramerateCounter framerateCounter = maingo.gameObject.GetOrAddComponent<FramerateCounter>();
            framerateCounter.showFpsInGame = Singleton<PlayerConfig>.Instance.ShowFpsEnable;
            framerateCounter.enabled = true;
            var chooer = maingo.gameObject.GetOrAddComponent<AutoQualityChooser>();
            // The chooser starts at a minimum of 33 fps. Medium lowers this to 31 and Low to 29.
            chooer.settings.minAcceptableFramerate = 33f;
            chooer.settings.forceBestQualityOnStart = true;
            chooer.settings.disableAfterManualQualityChange = true;
            chooer.enabled = true;
        }

        GameObject labroot = GameObject.Find("Laboratory");
        if (labroot != null)
        {
            // Lights stays null without a "Laboratory" root, and ChangeLight then does nothing.
            Lights = labroot.GetComponentsInChildren<Light>();
        }
        GameObject pingtai01 = GameObject.Find("Laboratory/pingtai/pingtai01");
        if (pingtai01 != null)
        {
            _GroundMeshRender = pingtai01.GetComponent<MeshRenderer>();
        }
    }

    public void SaveQulaitySetting()
    {

    }

    public void RestoreQualitySetting()
    {

    }

    int _Count = 0;
    void Update()
    {
        // Post-increment means the check passes only when the count reaches 101. Counts 0 to 100
        // fail, so polling happens once every 102 frames.
        if (_Count++ > 100)
        {
            _Count = 0;
            var curlevel = QualitySettings.GetQualityLevel();

            if (curlevel != _LastQualityLevel)
            {
                _LastQualityLevel = curlevel;
                OnQualityChange();
            }
        }
    }

    void OnQualityChange()
    {
        // Levels 5 and 6 map to High, and 3 and 4 to Medium. Every other value, including 0 to 2,
        // maps to Low.
        switch (_LastQualityLevel)
        {
            case 5:
            case 6:
                QualityHigh();
                break;
            case 3:
            case 4:
                QualityMedium();
                break;
            default:
                QualityLow();
                break;
        }
    }

    void QualityHigh()
    {
        if (CurrentLevel != QualityLevel.High)
        {
            ChangeLight(LightShadows.Soft);
            CurrentLevel = QualityLevel.High;
        }
    }
    void QualityMedium()
    {
        if (CurrentLevel != QualityLevel.Medium)
        {
            net.krej.AutoQualityChooser.Single.Singleton<AutoQualityChooser>.Instance.settings.minAcceptableFramerate = 31f;
            ChangeLight(LightShadows.Hard);
            CurrentLevel = QualityLevel.Medium;
        }
    }
    void QualityLow()
    {
        if (CurrentLevel != QualityLevel.Low)
        {
            net.krej.AutoQualityChooser.Single.Singleton<AutoQualityChooser>.Instance.settings.minAcceptableFramerate = 29f;
            ChangeLight(LightShadows.None);
            ChangeGroudShader();
            CurrentLevel = QualityLevel.Low;
        }
    }


    private void ChangeLight(LightShadows shadows)
    {
        if (Lights != null)
        {
            foreach (Light light in Lights)
            {
                light.shadows = shadows;
            }
        }
    }

    private void ChangeGroudShader(QualityLevel level = QualityLevel.Low)
    {
        if (null == _GroundMeshRender ||
            null == _GroundMeshRender.materials)
        {
            return;
        }
        // Only the second material is changed. A renderer with fewer than two materials is left
        // alone.
        Material material = _GroundMeshRender.materials.Length >= 2 ? _GroundMeshRender.materials[1] : null;
        if (null == material)
        {
            return;
        }

        if (level == QualityLevel.Low)
        {
            // If the shader cannot be found, an error is logged and the material keeps its current
            // shader.
            Shader new_shader = Shader.Find("Unlit/UnlitTextShader");
            if (null != new_shader)
            {
                material.shader = new_shader;
            }
            else
            {
                Debug.LogError("Shader Unlit/UnlitTextShader not Found");
            }
        }
    }
}
