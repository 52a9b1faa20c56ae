using Autofac;
using UnityEngine;
using RalvoRo.LabFramework;
using LitJson;
using RalvoRo.StandaLone;

namespace RalvoRo
{
    /// <summary>
    /// 默认的 unity 实现，用于纯 Unity 的访问，并且不依赖于 LabEditor
    /// </summary>
    [Register(Singleton = true)]
	public class DefaultLabCommon : IVLabCommon {
		/// <summary>
		/// Static, so every instance shares one store path and one local-resource flag. Packages are
		/// stored where they are downloaded to.
		/// </summary>
		private static string eleDirectory = ConstantData.LabObjDownLoadPath;
        private static bool isUseLocalResource = false;
        public string LabObjStorePath {
			get {
				return eleDirectory;
			}
			set {
				eleDirectory = value;
			}
		}

        public bool UseLocalResource
        {
            get
            {
                return DefaultLabCommon.isUseLocalResource;
            }

            set
            {
                DefaultLabCommon.isUseLocalResource = value;
            }
        }

        /// <summary>
        /// Fixed platform type; PublishStandalone derives its suffix from this value.
        /// </summary>
        public RalvoRo.StandaLone.StandaLoneType UnityStandaloneType {
			get {
				return StandaLoneType.AssetBundleAndroidNoETCSimulator;
			}
		}

		public RalvoRo.LabFramework.ApplicationType ApplicationType {
			get {
				return ApplicationType.Simulate;
			}
		}

		public Transform RootTransform {
			get {
				return LabEnv.NodeLab.transform;
			}
		}

        public string PublishStandalone
        {
            get
            {
                return LabConstants.GetStandaloneSuffix(this.UnityStandaloneType);
            }
        }

		public RalvoRo.LabFramework.ICameraControl CameraControl {
			get {
				return FreeCameraController.Instance;
			}
		}
	}
}
