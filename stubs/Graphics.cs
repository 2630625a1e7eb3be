// Stand-in for the HMI runtime (not the runtime): the screen's document, its window and its controls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Graphics;
using Graphics.Objects;
using Kernel.AppClient.WpfClientWindow;
using Kernel.Logic;

namespace Graphics
{
	public interface IGWindow
	{
		Double Width { get; set; }
		Double Height { get; set; }
		Double Left { get; set; }
		Double Top { get; set; }
		string Title { get; set; }
		void Maximize();
		void Minimize();
		void Restore();
		void Close();
		void Print(string title);
	}

	public interface IGDocumentWrapper
	{
		IGWindow getWindow();
		object getScriptGraphicObjectByName(string name);
	}
}

namespace Graphics.Objects
{
	public abstract class GraphicObject : ILogicalUnit, IDisposable
	{
		public string Name { get; set; }
		public bool IsDisposed { get; private set; }
		public void Dispose() => IsDisposed = true;
	}

	/// <summary>
	/// Builds one control per element of the layout file (in the build output), named by its Name attribute.
	/// </summary>
	public class GDocument : IGDocumentWrapper, ILogicalUnit
	{
		private readonly ClientWindow m_oWindow = new ClientWindow();
		private readonly Dictionary<string, GraphicObject> m_Objects = new Dictionary<string, GraphicObject>();

		public GDocument(string layout)
		{
			foreach (var element in XDocument.Load(Path.Combine(AppContext.BaseDirectory, layout)).Root.Elements())
			{
				var control = (GraphicObject)Activator.CreateInstance(Type.GetType("Graphics.Objects.ScriptObjects." + element.Name.LocalName, true));
				control.Name = (string)element.Attribute("Name");
				m_Objects[control.Name] = control;
			}
		}

		public IEnumerable<GraphicObject> Objects => m_Objects.Values;
		public IGWindow getWindow() => m_oWindow;
		public object getScriptGraphicObjectByName(string name) => m_Objects.GetValueOrDefault(name);
	}
}

namespace Graphics.Objects.ScriptObjects
{
	public interface ITextBox : IDisposable { string Text { get; set; } }
	public interface ILabel : IDisposable { }
	public interface IButton : IDisposable { }
	public interface ICheckBox : IDisposable { bool IsChecked { get; } }
	public interface IComboBox : IDisposable
	{
		void InsertItem(string item);
		int SelectedIndex { set; }
		string SelectedText { get; }
	}

	public class TextBox : GraphicObject, ITextBox { public string Text { get; set; } = ""; }
	public class Label : GraphicObject, ILabel { }
	public class Button : GraphicObject, IButton { }
	public class CheckBox : GraphicObject, ICheckBox { public bool IsChecked { get; set; } }
	public class ComboBox : GraphicObject, IComboBox
	{
		public List<string> Items { get; } = new List<string>();
		public int SelectedIndex { get; set; } = -1;
		public void InsertItem(string item) => Items.Add(item);
		public string SelectedText => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : "";
	}
}

namespace Kernel.AppClient.WpfClientWindow
{
	public class ClientWindow : IGWindow
	{
		public Double Width { get; set; }
		public Double Height { get; set; }
		public Double Left { get; set; }
		public Double Top { get; set; }
		public string Title { get; set; }
		public string State { get; private set; } = "Normal";
		public void Maximize() => State = "Maximized";
		public void Minimize() => State = "Minimized";
		public void Restore() => State = "Normal";
		public void Close() => State = "Closed";
		public void Print(string title) => Console.WriteLine(title);
	}
}
