/*
 * Backend addon that loads the tweaks table from the config's TextAsset into a TweaksData
 * instance. Initialization waits a frame, starts LoadTweaksData on the app and marks itself
 * initialized at once, so Data stays null until loading finishes. Loading optionally unzips the
 * entry named data, then deserializes inside a Wait4Thread yield and raises the config's loaded
 * event only when a result was stored. Deinitialization drops the data so the next initialization
 * reloads it.
 */
using System;
using System.Collections;
using System.IO;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

using GameLibrary.Core.App;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Serialization;
using GameLibrary.Core.Utils.CustomYields;
using GameLibrary.Gameplay.Tweaks.Addons.Config;
using GameLibrary.Gameplay.Tweaks.Data;

namespace GameLibrary.Gameplay.Tweaks.Addons
{
	public sealed class TweaksBackendAddon : BackendAddon
	{
		public static string ADDON_TOKEN = "Tweaks";

		TweaksData m_data = null;
		
		public TweaksData Data { get { return m_data; } }

		public TweaksBackendAddon(TweaksBackendAddonConfig _config) : base(_config)
		{
		}

		public override AddonData CreateAddonData()
		{
			return new Addons.Data.TweaksBackendAddonData();
		}

		protected override IEnumerator InitializeImpl(GameApp _theApp)
		{
			yield return null;
			
			{
				// Returns without setting IsInitialized when data is already loaded.
				if (m_data != null)
					yield break;
				
				_theApp.StartCoroutine(LoadTweaksData());
				// Set before the load coroutine finishes, so being initialized does not mean Data
				// is ready; OnTweaksLoadedEvent marks that.
				IsInitialized = true;
			}
		}

		protected override void DeinitializedImpl()
		{
			m_data = null;
		}

		IEnumerator LoadTweaksData()
		{
			yield return null;
			
			{
				TweaksBackendAddonConfig addonConfig = AddonConfig as TweaksBackendAddonConfig;
				if(addonConfig.IsCompressed)
				{
					// These streams stay open across the yield below, because using blocks in an
					// iterator are disposed only when it resumes past them.
					using (ZipFile zipFile = new ZipFile(new MemoryStream(addonConfig.TweaksData.bytes)))
					{
						if (!string.IsNullOrEmpty(addonConfig.CompressionPassword))
							zipFile.Password = addonConfig.CompressionPassword;
						ZipEntry dataEntry = zipFile.GetEntry("data");
						using (Stream zipStream = zipFile.GetInputStream(dataEntry))
						{
							using (MemoryStream memoryStream = new MemoryStream())
							{
								byte[] buffer = new byte[4096];
								StreamUtils.Copy(zipStream, memoryStream, buffer);
								
								memoryStream.Position = 0; // Rewind memoryStream!
								yield return Deserialize("LoadTweaksData (Compressed)", memoryStream);
							}
						}
					}
				}
				else
				{
					using (MemoryStream stream = new MemoryStream(addonConfig.TweaksData.bytes))
					{
						yield return Deserialize("LoadTweaksData (Uncompressed)", stream);
					}
				}

				// A failed deserialize leaves m_data null, so the event is not raised.
				if (m_data != null)
					addonConfig.OnTweaksLoadedEvent.Invoke();
			}
		}

		IEnumerator Deserialize(string _name, Stream _stream)
		{
			yield return new Wait4Thread(_name, () =>
			{
				TweaksBackendAddonConfig addonConfig = AddonConfig as TweaksBackendAddonConfig;
                DataSerializerReader reader = DataSerializerFactory.CreateReader(addonConfig.SerializerName, new System.Collections.Generic.Dictionary<string, object>() { { "stream", _stream } });
				reader.CreateContext(TweaksData.CONTEXT);
				// The instance comes from the configured class name and is filled by reference; a
				// false result from Deserialize discards it.
				TweaksData data = Activator.CreateInstance(Type.GetType(addonConfig.TweaksDataClassName)) as TweaksData;
				if (!DataContainerFactory.Deserialize<TweaksData>(reader, TweaksData.CONTEXT, TweaksData.SERIALIZATION_ROOT_NAME, ref data))
					data = null;
				m_data = data;
				GameApp.ConsumeIterator(reader.Close());
			});
		}
	}
}
