/*
 * Checks the car's shading, the chest visuals and a handful of HUD and demo widgets, each built
 * from bare objects inside its test. For shading, a ray cast from the car toward a light finder
 * darkens it under a roof layer, and CarStatus.Configure applies a per-car AO texture. The chest
 * test hands a car loader's camera to the chest's look-at flares. The widget test pokes pointer
 * events, sliders, a dropdown and a scene selector and reads back what they show.
 */
using System.Linq;
using DRATAVIO.ECDS2017;
using DRATAVIO.ECDS2017.Gameplay;
using DRATAVIO.ECDS2017.Gameplay.Common;
using Tests.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.World
{
    /// <summary>
    /// The car's shading and the reward chests (J35/J39), and the small HUD and demo widgets
    /// </summary>
    public class HudTests : PlayerTest
    {
        [Fact]
        public void ACarUnderARoofDarkensToTheShadowValueAndLightensAgainOutside()
        {
            // Pitching the sun 90° points its forward axis straight down, so the car under the
            // roof at y = 5 is expected to be shaded by it.
            new GameObject("Sun").AddComponent<DRATAVIOLightSourceFinder>().transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var roof = new GameObject("Roof").AddComponent<BoxCollider>();
            roof.size = new Vector3(10f, 1f, 10f);
            roof.transform.position = new Vector3(0f, 5f, 0f);
            // Layer 9 matches the ray's mask 1 << 9 below, so the roof is the only collider the
            // ray can hit.
            roof.gameObject.layer = 9;
            var car = new GameObject("Car");
            // The car stays inactive until its CarStatus and CarLightRay are wired. Their start-up
            // then runs with the body mesh and an empty wheel mesh array already set.
            car.SetActive(false);
            var status = car.AddComponent<CarStatus>();
            status.BodyMesh = car.AddComponent<MeshRenderer>();
            status.BodyMesh.sharedMaterial = new Material();
            status.WheelsMesh = new MeshRenderer[0];
            var ray = car.AddComponent<CarLightRay>();
            ray.rayDistance = 20f;
            ray.layerMask = 1 << 9;
            car.SetActive(true);

            // Sixty 0.05 s steps, 3 s, let the intensity reach 0.6 under the roof. Moving the car
            // to x = 20 takes it clear of the roof, which spans x = -5 to 5, and the value is
            // expected back at 0.
            Host.RunUntil(() => false, 60, 0.05f);
            Assert.Equal(0.6f, status.BodyMesh.sharedMaterial.GetFloat("_ShadowIntensity"), 3);
            car.transform.position = new Vector3(20f, 0f, 0f);
            Host.RunUntil(() => false, 60, 0.05f);
            Assert.Equal(0f, status.BodyMesh.sharedMaterial.GetFloat("_ShadowIntensity"), 3);
        }

        [Fact]
        public void TwoCarsPaintedAlikeKeepTheirOwnShading()
        {
            var red = ScriptableObject.CreateInstance<CarColor>();
            red.Id = DRATAVIO.ECDS2017.Gameplay.Common.Enums.CarColorType.RED;
            red.MaterialGarage = new Material();
            var colors = ScriptableObject.CreateInstance<AvailableCarColors>();
            colors.Colors = new[] { red };
            // Both cars share one red colour and its garage material, but each gets its own AO
            // texture of a different size, 1 and 2 pixels square, so the two AO textures are
            // distinct objects.
            var cars = new[] { 1, 2 }.Select(_size =>
            {
                var info = ScriptableObject.CreateInstance<CarInfo>();
                info.AOTexture = new Texture2D(_size, _size);
                var status = new GameObject("Car").AddComponent<CarStatus>();
                status.BodyMesh = status.DetailMesh = status.gameObject.AddComponent<MeshRenderer>();
                status.Configure(info, new DRATAVIO.ECDS2017.SaveGame.Data.CarData { SelectedCarColor = red.Id }, colors);
                return status;
            }).ToArray();

            // Car 0's body material holds its own AO texture while the shared garage material has
            // none. Configure therefore writes the AO into a material of the car's own, not into
            // the shared one.
            Assert.Same(cars[0].CarInfo.AOTexture, cars[0].BodyMesh.sharedMaterial.GetTexture("_AO"));
            Assert.Null(red.MaterialGarage.GetTexture("_AO"));
        }

        [Fact]
        public void AChestTurnsAndItsFlaresFaceTheCameraOfTheLoaderItIsGiven()
        {
            var loader = new GameObject("CarLoader").AddComponent<CarLoader>();
            // Disabled, the loader runs none of its own Start or Update code; it only carries the
            // RCC cameras the chest reads.
            loader.enabled = false;
            loader.RCCCameraTarget = new GameObject("RCC").AddComponent<RCC_Camera>();
            loader.RCCCameraTarget.cam = new GameObject("Exterior").AddComponent<Camera>();
            // The exterior camera faces yaw 135°, the angle the flares are expected to take. The
            // interior camera keeps yaw 0, so the result shows which of the two cameras is used.
            loader.RCCCameraTarget.cam.transform.rotation = Quaternion.Euler(0f, 135f, 0f);
            loader.RCCCameraTarget.camFixed = new GameObject("Interior").AddComponent<Camera>();
            var chest = new GameObject("Chest");
            // The chest stays inactive until its renderer, rotator and look-at references are set.
            chest.SetActive(false);
            var movements = chest.AddComponent<ChestBoxMovements>();
            movements.carLoader = loader;
            movements.isVisibleCheck = chest.AddComponent<MeshRenderer>();
            movements.boxRotation = chest.AddComponent<RotatingObjectBasic>();
            movements.boxRotation.rotationVelocity = new Vector3(0f, 10f, 0f);
            var flares = new GameObject("Flares");
            flares.transform.SetParent(chest.transform);
            flares.AddComponent<MeshRenderer>();
            movements.flaresLookAt = flares.AddComponent<Dratavio_LookAtBasic>();
            movements.flaresRotation = flares.AddComponent<RotatingObjectBasic>();
            chest.SetActive(true);

            // Half a second at 10°/s about y leaves the chest turned away from 0, and the flares
            // take on the exterior camera's yaw.
            Host.RunUntil(() => false, 10, 0.05f);
            Assert.Equal(135f, flares.transform.eulerAngles.y, 1);
            Assert.NotEqual(0f, chest.transform.eulerAngles.y);
        }

        [Fact]
        public void TheWidgetsShowWhatTheirInputsSay()
        {
            var go = new GameObject("Hud");
            go.SetActive(false);
            var button = go.AddComponent<DRATAVIOButton>();
            button.lbText = go.AddComponent<TextMeshProUGUI>();
            button.lbText.color = Color.white;
            button.labelColorClick = new Color(1f, 0f, 0f);
            var picker = go.AddComponent<ColorPickerBySliders>();
            picker.redSlider = new GameObject("R").AddComponent<Slider>();
            picker.greenSlider = new GameObject("G").AddComponent<Slider>();
            picker.blueSlider = new GameObject("B").AddComponent<Slider>();
            picker.redSlider.value = 0.5f;
            picker.blueSlider.value = 1f;
            var paints = go.AddComponent<MaterialDropdown>();
            paints.materialDropdown = go.AddComponent<Dropdown>();
            paints.meshes = new Renderer[] { go.AddComponent<MeshRenderer>() };
            paints.materialList = new[] { new Material { name = "Red" }, new Material { name = "Blue" } };
            var fps = go.AddComponent<FpsCheck>();
            fps.label = go.AddComponent<Text>();
            var scenes = go.AddComponent<DRATAVIO_DropDownSceneSelection>();
            scenes.mainUIscript = go.AddComponent<RCC_Demo>();
            scenes.option = new GameObject("Scenes").AddComponent<Dropdown>();
            scenes.option.value = 2;
            go.SetActive(true);

            // Pointer down switches the label to labelColorClick, and pointer up restores the
            // white it had before.
            button.OnPointerDown(new PointerEventData());
            Assert.Equal(new Color(1f, 0f, 0f), button.lbText.color);
            button.OnPointerUp(new PointerEventData());
            Assert.Equal(Color.white, button.lbText.color);

            // After fifty steps of 0.025 s the picker reads red 0.5, green left at 0 and blue 1.
            // The FPS label is expected to show 1 / 0.025 = 40 frames per second, to two decimals.
            Host.RunUntil(() => false, 50, 0.025f);
            Assert.Equal(new Color(0.5f, 0f, 1f), picker.color);
            Assert.Equal(new[] { "Red", "Blue" }, paints.materialDropdown.options.ConvertAll(o => o.text));
            Assert.Equal("Red", paints.meshes[0].sharedMaterial.name);
            // Index 3 lies past the two-item list yet still selects the second material, Blue.
            paints.ChangeMaterial(3);
            Assert.Equal("Blue", paints.meshes[0].sharedMaterial.name);
            Assert.Equal("40.00", fps.label.text);

            // The dropdown's value 2 is the build index expected to load; the scene is active
            // after one further step.
            scenes.buttonPressed();
            Host.Step(0.02f);
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
