using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Vkontakte.Unity
{
	public class VKSettings : ScriptableObject
	{
		private const string VKSettingsAssetName = "VKSettings";
		private const string VKSettingsPath = "VKontakte/SDK/Resources";
		private const string VKSettingsAssetExtension = ".asset";
		
		private static VKSettings instance;
		
		private static VKSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = Resources.Load(VKSettingsAssetName) as VKSettings;
					if (instance == null) instance = CreateInstance<VKSettings>();
				}
				return instance;
			}
		}
		
		[SerializeField]
		private string appIds = "0";
		public static string AppId {
			get { return Instance.appIds; }
			set
			{
				if (Instance.appIds != value)
				{
					Instance.appIds = value;
					DirtyEditor();
				}
			}
		}
		public static bool IsValidAppId { get { return AppId != null && !AppId.Equals("0"); } }

		[SerializeField]
		private List<com.telrevik.vk.Scopes> listScopes = new List<com.telrevik.vk.Scopes>();
		public static List<com.telrevik.vk.Scopes> ListScopes {
			get { return Instance.listScopes; }
			set
			{
				if (Instance.listScopes != value)
				{
					Instance.listScopes = value;
					DirtyEditor();
				}
			}
		}

		[SerializeField]
		private string sharePicName = "vk_share_pic.jpg";
		public static string SharePicName {
			get { return Instance.sharePicName; }
			set
			{
				if (Instance.sharePicName != value)
				{
					Instance.sharePicName = value;
					DirtyEditor();
				}
			}
		}

		public static void SettingsChanged()
		{
			DirtyEditor();
		}

		private static void DirtyEditor()
		{
		}
		
		[Serializable]
		public class UrlSchemes
		{
			[SerializeField]
			private string list;
			
			public UrlSchemes(string schemes = null)
			{
				list = schemes == null ? string.Empty : schemes;
			}
			
			public string Schemes
			{
				get { return list; }
				set { list = value; }
			}
		}
	}
}
