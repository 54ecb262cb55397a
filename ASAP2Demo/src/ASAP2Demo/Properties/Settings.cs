using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace ASAP2Demo.Properties
{
	/// <summary>
	/// Settings.Designer.cs asks for each setting under a hidden key instead of its property name,
	/// which ApplicationSettingsBase finds settings by. Each property's key is learned once by calling
	/// its getter, and the indexer passes the property name on.
	/// </summary>
	internal sealed partial class Settings
	{
		private Dictionary<string, string> mPropertyNames;
		private string mLearnedKey;

		private sealed class KeyLearnedException : Exception
		{
		}

		public override object this[string propertyName]
		{
			get { return base[getPropertyName(propertyName)]; }
			set { base[getPropertyName(propertyName)] = value; }
		}

		/// <summary>
		/// Mono's settings provider writes a setting that still holds its default (or was never
		/// read) as empty: each value is set to itself first, so that it is written as it stands.
		/// </summary>
		public override void Save()
		{
			foreach (SettingsPropertyValue value in PropertyValues)
				value.PropertyValue = value.PropertyValue;
			base.Save();
		}

		private string getPropertyName(string key)
		{
			if (mPropertyNames == null)
			{
				if (mLearnedKey != null)
				{
					mLearnedKey = key;
					throw new KeyLearnedException();
				}
				learnKeys();
			}
			string name;
			return mPropertyNames.TryGetValue(key, out name) ? name : key;
		}

		private void learnKeys()
		{
			var names = new Dictionary<string, string>();
			foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!property.IsDefined(typeof(SettingAttribute), true))
					continue;
				mLearnedKey = string.Empty;
				try
				{
					property.GetValue(this, null);
				}
				catch (TargetInvocationException ex) when (ex.InnerException is KeyLearnedException)
				{
					names[mLearnedKey] = property.Name;
				}
			}
			mLearnedKey = null;
			mPropertyNames = names;
		}
	}
}
