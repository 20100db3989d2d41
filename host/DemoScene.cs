/*
 * Builds the one scene that both the console host and the tests drive. Load first resets the
 * static engine state: input, time scale, fog, the quit flag and the event system. It then creates
 * the objects and values that the controller's public fields point to and returns the controller
 * without sending Start. Because that state is static, each Load also clears whatever an earlier
 * scene or test left behind. The helpers give every component its own named GameObject, derive a
 * texture sample's texture names from its own name, and build GUI rows whose label starts as the
 * row name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The demo scene, built with the engine stand-in and filling the controller's fields as the scene
/// file would. All art is blank named placeholders.
/// </summary>
public static class DemoScene
{
    public static UVFreeDemoController Load()
    {
        // The engine's state starts afresh with each scene.
        Input.Reset();
        // Time scale goes back to 1 because P pauses by setting it to 0 (J17), and a scene loaded
        // after a pause must move again. Fog and the quit flag are zeroed too, so the host's loop
        // doesn't stop before its first read.
        Time.timeScale = 1f;
        RenderSettings.fogDensity = 0f;
        Application.quitRequested = false;
        // A new EventSystem each time, so pointerOverGameObject, which the host's overui command
        // sets, starts false.
        EventSystem.current = New<EventSystem>("EventSystem");

        UVFreeDemoController demo = New<UVFreeDemoController>("Demo Controller");
        demo.shaderType = UVFreeDemoController.ShaderType.Mesh;
        demo.meshCamera = New<Camera>("Mesh Camera");
        // With an unrotated camera here and localLightPosition (5, 10, 0) below, the light is
        // expected at (0, 1, -10) + (5, 10, 0) = (5, 11, -10) after one frame (J15).
        demo.meshCamera.transform.position = new Vector3(0f, 1f, -10f);
        demo.terrainCamera = New<Camera>("Terrain Camera");

        // The three samples differ on purpose. Only rock has a legacy diffuse and an emission.
        // Grass has no metallic-gloss map, which J5 and J6 expect to come through as no map. Sand
        // keeps its map, as J7 checks.
        SampleTexture rock = Sample("Rock", new Color(0.6f, 0.5f, 0.4f), 0.2f);
        rock.diffuseLegacy = new Texture("rock_legacy");
        rock.emissionColor = new Color(0.5f, 0.5f, 0.5f);
        rock.emissionScale = 2f;
        SampleTexture grass = Sample("Grass", new Color(0.3f, 0.8f, 0.2f), 0f);
        grass.metallicGloss = null;
        SampleTexture sand = Sample("Sand", new Color(0.9f, 0.8f, 0.5f), 0.1f);
        demo.textures = new[] { rock, grass, sand };

        // The full shader declares every property that the controller looks for.
        var properties = new List<string> { "_Color", "_MainTex", "_VertexColorStrength", "_BumpMap", "_BumpScale", "_OcclusionMap", "_HeightMap", "_RimMultiplier", "_TopMultiplier", "_BottomMultiplier" };
        foreach (string layer in new[] { "_", "_Top", "_Bottom" })
        {
            // Each layer prefix is joined to each suffix: "_" gives "_Metallic", "_Top" gives
            // "_TopMetallic". That makes 3 × 9 = 27 names on top of the 10 above, 37 in all, and
            // Material.HasProperty answers from this set.
            properties.AddRange(new[] { "MetallicGlossMap", "Metallic", "SpecColor", "Glossiness", "Shininess", "SpecGlossMap", "EmissionMap", "EmissionMultiplier", "EmissionColor" }.Select(p => layer + p));
        }
        // Index 0 is the standard material and index 1 the legacy one, which declares only seven
        // names, so HasProperty is false there for every layered name. J3 expects
        // SwitchNextMaterial to move from 0 to 1.
        demo.meshMaterials = new[]
        {
            new Material(new Shader("UVFree/Standard", properties)) { name = "UVFree Standard" },
            new Material(new Shader("UVFree/Legacy/Specular", new[] { "_Color", "_MainTex", "_SpecColor", "_Shininess", "_SpecGlossMap", "_BumpMap", "_EmissionColor" })) { name = "UVFree Legacy Specular" },
        };

        demo.modelsWrapper = new GameObject("Models").transform;
        demo.meshModels = new[] { New<MeshRenderer>("Sphere"), New<MeshRenderer>("Rock Pile") };
        foreach (MeshRenderer model in demo.meshModels)
        {
            // Only the wrapper is turned and checked (J2, J14). The stub's SetParent just records
            // the child, so the models' own transforms don't follow the wrapper.
            model.transform.SetParent(demo.modelsWrapper);
        }
        demo.terrains = new[] { New<Terrain>("Desert Terrain"), New<Terrain>("Alpine Terrain") };

        // Button order matters: index 0 is "Terrain" on this row and "World" on the triplanar row.
        // Program.Chosen reports the first button that is not interactable.
        demo.uiShaderType = Row("Shader Type", false, "Terrain", "Mesh");
        demo.uiShader = Row("Shader", false);
        demo.uiTriplanarSpace = Row("Triplanar Space", false, "World", "Self");
        demo.uiMainTexture = Row("Main Texture", false);
        // Only the top and bottom rows get a strength slider; J9 reads uiTopTexture.slider.value.
        demo.uiTopTexture = Row("Top Texture", true);
        demo.uiBottomTexture = Row("Bottom Texture", true);
        demo.uiModel = Row("Model", false);

        demo.zoomSlider = New<Slider>("Zoom Slider");
        demo.zoomPanel = new GameObject("Zoom Panel");
        demo.fogSlider = New<Slider>("Fog Slider");
        demo.instructionsPanelModel = new GameObject("Model Instructions");
        demo.instructionsPanelTerrain = new GameObject("Terrain Instructions");
        demo.modelEnvironmentOptionsPanel = new GameObject("Model Environment Options");

        demo.reflectionProbeButton = New<Button>("Reflection Probe Button");
        // The Image lets GetComponent<Image>() on the button find something to take the on or off
        // sprite (J12, J13); without it GetComponent gives null.
        demo.reflectionProbeButton.gameObject.AddComponent<Image>();
        demo.reflectionProbeButtonText = New<Text>("Reflection Probe Button Text");
        demo.groundToggleButton = New<Button>("Ground Button");
        demo.groundToggleButton.gameObject.AddComponent<Image>();
        demo.groundToggleButtonText = New<Text>("Ground Button Text");
        demo.buttonOnBackground = new Sprite("button_on");
        demo.buttonOffBackground = new Sprite("button_off");
        demo.buttonOnTextColor = Color.black;
        demo.buttonOffTextColor = Color.white;

        demo.reflectionProbes = new[] { New<ReflectionProbe>("Reflection Probe A"), New<ReflectionProbe>("Reflection Probe B") };
        demo.ground = new GameObject("Ground");
        demo.mainCanvas = New<Canvas>("Canvas");

        demo.lightTransform = new GameObject("Directional Light").transform;
        // Both children start inactive, and J15 expects both active after one frame. GetChild(0)
        // and GetChild(1) follow this creation order.
        foreach (string child in new[] { "Light Glow", "Light Flare" })
        {
            GameObject part = new GameObject(child);
            part.SetActive(false);
            part.transform.SetParent(demo.lightTransform);
        }
        demo.localLightPosition = new Vector3(5f, 10f, 0f);

        // Each lantern starts 10 units from the waypoint with its own index: A at (-10, 5, 0) is
        // 10 from (0, 5, 0), and B at (20, 5, -10) is 10 from (20, 5, 0). J1 and J16 trace
        // movement from these points.
        demo.lanternWaypoints = new[] { new Vector3(0f, 5f, 0f), new Vector3(20f, 5f, 0f), new Vector3(20f, 5f, 20f) };
        demo.lanterns = new[] { new GameObject("Lantern A").transform, new GameObject("Lantern B").transform };
        demo.lanterns[0].position = new Vector3(-10f, 5f, 0f);
        demo.lanterns[1].position = new Vector3(20f, 5f, -10f);
        return demo;
    }

    /// <summary>
    /// The GameObject constructor has already added a Transform, so the component returned here is
    /// the object's second one. The component's name is the object's name.
    /// </summary>
    static T New<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// Texture names are the lower-cased sample name plus a suffix, so "Rock" gives "rock_diffuse",
    /// "rock_metallic", "rock_normal" and so on. Smoothness is 0.5 for every sample; the colour and
    /// metallic value come from the caller.
    /// </summary>
    static SampleTexture Sample(string name, Color color, float metallic)
    {
        SampleTexture sample = New<SampleTexture>(name);
        string file = name.ToLower();
        sample.diffuseColor = color;
        sample.diffuse = new Texture(file + "_diffuse");
        sample.metallic = metallic;
        sample.smoothness = 0.5f;
        sample.metallicGloss = new Texture(file + "_metallic");
        sample.bumpMap = new Texture(file + "_normal");
        sample.occlusionMap = new Texture(file + "_occlusion");
        sample.heightMap = new Texture(file + "_height");
        return sample;
    }

    /// <summary>
    /// The label text starts as the bare row name, and J1 expects Start to replace it, for example
    /// with "Main Texture: Rock". The host prints hidden rows by this name.
    /// </summary>
    static LabelButtonGroupController Row(string name, bool withSlider, params string[] buttons)
    {
        LabelButtonGroupController row = New<LabelButtonGroupController>(name);
        row.label = New<Text>(name + " Label");
        row.label.text = name;
        // One Button per name, in the given order and named after it. With no names the array is
        // empty, not null, so loops over it simply do nothing.
        row.buttons = buttons.Select(New<Button>).ToArray();
        if (withSlider)
            row.slider = New<Slider>(name + " Strength");
        return row;
    }
}
