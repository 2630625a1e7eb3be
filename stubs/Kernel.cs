// Stand-in for the HMI runtime (not the runtime): the screen logic's contract, screen tags, driver configuration and service clients.
using System.Collections.Generic;
using Graphics;
using Kernel;
using Kernel.Tag;

namespace Kernel
{
	public delegate void ScreenTagChangingHandler(string screenTag);
	public delegate void ScreenTagChangedHandler(string screenTag);
}

namespace Kernel.Logic
{
	public interface ILogicalUnit { }

	public interface IDocumentLogic
	{
		IGDocumentWrapper Document { set; }
		void setScreenTag(string varName, ScriptTagWrapper tag);
		ScriptTagWrapper getScreenTag(string varName);
		object getScreenTagValue(string screenTagExpr);
		void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler);
		void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler);
		void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler);
		void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler);
	}
}

namespace Kernel.Tag
{
	public class ScriptTagWrapper
	{
		/// <summary>The runtime tag's full name, folders split by '/'.</summary>
		public string _Name;
	}

	public static class ScreenTagItem
	{
		// No runtime here to evaluate the expression, so it is returned as given.
		public static object NormalizeRuntimeCall(string expression) => expression;
	}
}

namespace Kernel.SF.ConfigurationEngine
{
	/// <summary>What SVDrivers keeps for one driver instance and driver.</summary>
	public class DriverConfiguration
	{
		public List<(string Tag, Dictionary<string, string> Settings)> Tags { get; } = new List<(string, Dictionary<string, string>)>();
		public bool TagChangedOnWrite { get; set; }
		public bool RefreshOnRead { get; set; }
		public int RefreshTimeOnRead { get; set; }
	}
}

namespace Kernel.SF.MessengerEngine
{
	public static class RunServiceClientHelper
	{
		public static List<string> Started { get; } = new List<string>();
		public static void RunServiceClient(string name) => Started.Add(name);
	}
}
