/*
 * Runtime component on a spawned car that keeps the car data and info it was built from and
 * applies their look and stats. Configure must run first: it sets CarData and CarInfo, which
 * SetColor and SetCubeMap read, and decides whether the car is a dummy, meaning it has no
 * RCC_CarControllerV3. Dummies get garage materials and cube maps; controlled cars get
 * action-phase ones, colored damage sparks and upgrade factors.
 */
using DRATAVIO.ECDS2017.SaveGame.Data;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    public class CarStatus : MonoBehaviour
    {
        // Renderers
        public MeshRenderer BodyMesh;          // Body Renderer
        public MeshRenderer DetailMesh;        // Detail Renderer
        public MeshRenderer InteriorBodyMesh;  // Seats Renderer

        public MeshRenderer[] WheelsMesh;      // Wheels Renderer For Light

        // Original Car Data
        public CarData CarData { get; private set; }

        // Original Car Info
        public CarInfo CarInfo { get; private set; }

        private RCC_CarControllerV3 m_carController;

        private DRATAVIOVehicleUpgrader m_carUpgrader;

        private Rigidbody rb;

        private bool isDummy = true;

        public void Configure(CarInfo _carInfo, CarData _carData, AvailableCarColors _carColors)
        {
            CarData = _carData;
            CarInfo = _carInfo;

            // Set car detail.
            DetailMesh.sharedMaterial = _carInfo.DetailMaterial;

            // Adjust car position.
            transform.localPosition = new Vector3(0, 0.5f, 0);
            
            // Pick up controller
            m_carController = GetComponent<RCC_CarControllerV3>();
            // isDummy has to be settled before SetColor below, because it picks the garage or
            // action material.
            if (m_carController != null)
                isDummy = false;

            // Set color.
            SetColor(_carColors.GetCarColor4CarColor(_carData.SelectedCarColor));
            
            // Get Values from the database
            if (m_carController != null)
            {
                isDummy = false;
                // Runs after SetColor so the sparks read the new body material's _Color.
                SetColorToDamageParticles();
                m_carUpgrader = GetComponent<DRATAVIOVehicleUpgrader>();

                ApplyCarUpgrades();
            }

            rb = GetComponent<Rigidbody>();
        }

        public void SetColor(CarColor _color)
        {
            // A new Material copy is built from the chosen color, so setting _AO next changes only
            // this car's body, not the shared color asset.
            BodyMesh.sharedMaterial = new Material(isDummy ? _color.MaterialGarage : _color.MaterialActionPhase);
            BodyMesh.sharedMaterial.SetTexture("_AO",CarInfo.AOTexture);
            if (InteriorBodyMesh && !isDummy)
            {
                InteriorBodyMesh.sharedMaterial = _color.MaterialActionPhase;
            }
        }

        public void SetCubeMap()
        {
            // Writes into the per-car body material made in SetColor, so Configure must have run.
            BodyMesh.sharedMaterial.SetTexture("_ReflectionTex", isDummy ? CarInfo.GarageCubeMap : CarInfo.ActionPhaseCubeMap);
        }

        public void SetColorToDamageParticles()
        {
            for (int i = 0; i < m_carController.contactSparkeList.Count; i++)
            { 
                // Each spark entry needs a ContactSparkles component.
                m_carController.contactSparkeList[i].GetComponent<ContactSparkles>().SetColorToFragmentsParticleSystem(BodyMesh.sharedMaterial.GetColor("_Color"));
            }
        }

        /// <summary>
        /// Set Car Values based on Upgrades
        /// </summary>
        /// <see cref="DRATAVIOVehicleUpgrader"/>
        private void ApplyCarUpgrades()
        {
            if (CarData != null)
            {
                m_carUpgrader.handlingUpgrade = CarData.GetHandlingFactor();
                m_carUpgrader.brakeUpgrade = CarData.GetBrakeFactor();
                m_carUpgrader.powerUpgrade = CarData.GetSpeedFactor();
                m_carUpgrader.ApplyUpgradeConfiguration();
            }
        }

        public float GetCurrentVelocity()
        {
            if (rb)
            {
                // Returns squared speed: a velocity of (3, 0, 4) gives 25, not 5. With no
                // Rigidbody it returns 0.
                return rb.velocity.sqrMagnitude;
            }
            return 0f;
        }

        #region DEBUG

        public void SetLightAtributte(float lightValue)
        {
            // The wheels use sharedMaterial, so every renderer sharing those materials changes
            // too.
            BodyMesh.sharedMaterial.SetFloat("_ShadowIntensity", lightValue);
            for (int i = 0; i < WheelsMesh.Length; i++)
            {
                WheelsMesh[i].sharedMaterial.SetFloat("_ShadowIntensity", lightValue);
            }
        }
        #endregion
    }
}
