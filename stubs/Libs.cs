// Stand-in for the HMI runtime (not the runtime): its tags, driver settings and application calls.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Kernel.SF.ConfigurationEngine;

namespace PHIFunctionLibrary.Libs
{
	public static class SVTags
	{
		/// <summary>The runtime's tags by full name, folders split by '/'.</summary>
		public static List<string> Tags { get; } = new List<string>();

		/// <summary>
		/// The tags, in order, under one of the filter's folders ("" is the root) whose own name contains
		/// one of that folder's texts, or equals it where exact is true.
		/// </summary>
		public static List<string> Filter(Dictionary<string, List<string>> filter, bool exact)
		{
			var result = new List<string>();
			foreach (var tag in Tags)
			{
				string name = tag.Split('/').Last();
				if (filter.Any(folder => (folder.Key == "" || tag.StartsWith(folder.Key + "/"))
					&& folder.Value.Any(text => exact ? name == text : name.Contains(text))))
				{
					result.Add(tag);
				}
			}
			return result;
		}
	}

	public static class SVDrivers
	{
		public static Dictionary<(string Instance, string Driver), DriverConfiguration> Configurations { get; } =
			new Dictionary<(string, string), DriverConfiguration>();

		private static DriverConfiguration Get(string instance, string driver)
		{
			if (!Configurations.TryGetValue((instance, driver), out var configuration))
			{
				Configurations[(instance, driver)] = configuration = new DriverConfiguration();
			}
			return configuration;
		}

		public static void RemoveTags(string instance, string driver, string tag) => Get(instance, driver).Tags.RemoveAll(entry => entry.Tag == tag);

		public static void AppendTags(string instance, string driver, string tag, Dictionary<string, string> settings) => Get(instance, driver).Tags.Add((tag, settings));

		public static void SetTagChangedOnWrite(string instance, string driver, bool value) => Get(instance, driver).TagChangedOnWrite = value;

		public static void SetRefreshTimeOnRead(string instance, string driver, bool enabled, int time)
		{
			var configuration = Get(instance, driver);
			configuration.RefreshOnRead = enabled;
			configuration.RefreshTimeOnRead = time;
		}
	}

	public static class SVApplications
	{
		public static void Sleep(int milliseconds) => Thread.Sleep(milliseconds);
	}
}
