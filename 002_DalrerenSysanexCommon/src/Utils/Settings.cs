/*
 * Stores named settings as string rows in the database context from Manager.Instance. Each id is
 * the prefix, a dot and the key, and each instance keeps its own in-memory cache. Subclasses read
 * through Get, which writes the supplied default back when a row is missing or null. They write
 * through Save, which upserts the row and refreshes the cache.
 */
using System.Linq;

using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Utils {
	public class Settings : SettingsBase {

		private readonly string prefix;
		private readonly System.Collections.Generic.Dictionary<string, Setting> cache = [];

		public override bool IsReady => Manager.Instance != null && Manager.Instance.GetContext() != null;

		protected Settings(string prefix = "") {
			this.prefix = prefix;
			if (Manager.Instance == null || Manager.Instance.GetContext() == null)
				throw new System.ArgumentException("Manager is not ready");
		}

		/// <summary>
		/// For example, prefix "mail" and key "host" give "mail.host", and the default empty prefix
		/// gives ".host".
		/// </summary>
		private string MakeId(string key) => prefix + "." + key;

		protected override void Save<T>(string key, T value) {
			var id = MakeId(key);
            var ctx = Manager.Instance.GetContext();
			var setting = ctx.Settings.FirstOrDefault(v=>v.Id==id);
			if(setting == null) {
				setting = new Setting(){Id = id, Created = System.DateTime.UtcNow, Modified = System.DateTime.UtcNow};
				ctx.Settings.Add(setting);
			}
			setting.Modified = System.DateTime.UtcNow;
			setting.Value = value?.ToString();
			ctx.SaveChanges();
			cache[id] = setting;
		}
		protected override T Get<T>(string key, T default_ = default) {
			var id = MakeId(key);
			if(!cache.TryGetValue(id, out var setting)) {
				setting = Manager.Instance.GetContext().Settings.FirstOrDefault(v=>v.Id==id);
				if(setting == null || setting.Value == null) {
					Save(key, default_);
					return default_;
				}
				cache[id] = setting;
			}
      		// Cached strings are converted on each read, so Get<int> on "42" returns 42, while
      		// text that does not parse as T throws.
      		return (T)System.Convert.ChangeType(setting.Value, typeof(T));
		}
	}

	public abstract class SettingsBase {
		protected abstract void Save<T>(string key, T value);
		protected abstract T Get<T>(string key, T default_= default);
		public abstract bool IsReady { get; }
	}
}
