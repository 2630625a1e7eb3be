/*
 * Backs a run-time screen that edits one driver's tags and read settings. Assigning Document looks
 * up the named graphic objects into fields, OnOpen fills the two combo boxes and a default driver
 * name, and the mouse-up handlers read those controls to call SVDrivers with the first text box as
 * the driver name and a fixed driver-type string. A name-keyed dictionary of screen tags, with
 * changing and changed events around each binding, lets callers bind and resolve tags. Dispose
 * releases each control and then clears the static window that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Graphics;
using Graphics.Objects;
using Graphics.Objects.ScriptObjects;
using Kernel.AppClient;
using Kernel.AppClient.WpfClientWindow;
using Kernel;
using Kernel.Logic;
using Kernel.SF;
using Kernel.SF.ConfigurationEngine;
using Kernel.SF.MessengerEngine;
using Kernel.Tag;
using PHIFunctionLibrary.Libs;

namespace SmartView.CustomLogic
{
	public class ScrSetDrvSiemensTpl01 : IDocumentLogic, IDisposable
	{
	#region Properties

		/// <summary>
		/// Static, so every instance shares it: the wrappers below act on whichever document was
		/// assigned last, and they throw NullReferenceException after Dispose has set it to null.
		/// </summary>
		private static IGWindow m_oWindow = null;
		private static IGWindow Window => m_oWindow;
		private static Double Width { get => m_oWindow.Width; set => m_oWindow.Width = value; }
		private static Double Height { get => m_oWindow.Height; set => m_oWindow.Height = value; }
		private static Double Left { get => m_oWindow.Left; set => m_oWindow.Left = value; }
		private static Double Top { get => m_oWindow.Top; set => m_oWindow.Top = value; }
		private static string Title { get => m_oWindow.Title; set => m_oWindow.Title = value; }
		
		private static void Maximize() => m_oWindow.Maximize();
		private static void Minimize() => m_oWindow.Minimize();
		private static void Restore() => m_oWindow.Restore();
		private static void Close() => m_oWindow.Close();
		private static void Print(string title) => m_oWindow.Print(title);

		
		/// <summary>
		/// Setter only. It must run before OnOpen or any handler, because they dereference these
		/// fields. Each explicit cast throws InvalidCastException if the object found under that
		/// name has another type.
		/// </summary>
		public IGDocumentWrapper Document
		{
			set
			{
				m_oWindow = value.getWindow();
				m_TextBox2 = (ITextBox)value.getScriptGraphicObjectByName("TextBox2");
				m_Label4 = (ILabel)value.getScriptGraphicObjectByName("Label4");
				m_Button6 = (IButton)value.getScriptGraphicObjectByName("Button6");
				m_ComboBox1 = (IComboBox)value.getScriptGraphicObjectByName("ComboBox1");
				m_Label1 = (ILabel)value.getScriptGraphicObjectByName("Label1");
				m_TextBox1 = (ITextBox)value.getScriptGraphicObjectByName("TextBox1");
				m_ComboBox2 = (IComboBox)value.getScriptGraphicObjectByName("ComboBox2");
				m_Label2 = (ILabel)value.getScriptGraphicObjectByName("Label2");
				m_Label3 = (ILabel)value.getScriptGraphicObjectByName("Label3");
				m_CheckBox1 = (ICheckBox)value.getScriptGraphicObjectByName("CheckBox1");
				m_TextBox3 = (ITextBox)value.getScriptGraphicObjectByName("TextBox3");
				m_Label5 = (ILabel)value.getScriptGraphicObjectByName("Label5");
				m_Button1 = (IButton)value.getScriptGraphicObjectByName("Button1");
				m_CheckBox2 = (ICheckBox)value.getScriptGraphicObjectByName("CheckBox2");
			}
		}
		

		private ITextBox m_TextBox2;

		private ILabel m_Label4;

		private IButton m_Button6;

		private IComboBox m_ComboBox1;

		private ILabel m_Label1;

		private ITextBox m_TextBox1;

		private IComboBox m_ComboBox2;

		private ILabel m_Label2;

		private ILabel m_Label3;

		private ICheckBox m_CheckBox1;

		private ITextBox m_TextBox3;

		private ILabel m_Label5;

		private IButton m_Button1;

		private ICheckBox m_CheckBox2;
		
		private ITextBox TextBox2 => m_TextBox2;
		private ILabel Label4 => m_Label4;
		private IButton Button6 => m_Button6;
		private IComboBox ComboBox1 => m_ComboBox1;
		private ILabel Label1 => m_Label1;
		private ITextBox TextBox1 => m_TextBox1;
		private IComboBox ComboBox2 => m_ComboBox2;
		private ILabel Label2 => m_Label2;
		private ILabel Label3 => m_Label3;
		private ICheckBox CheckBox1 => m_CheckBox1;
		private ITextBox TextBox3 => m_TextBox3;
		private ILabel Label5 => m_Label5;
		private IButton Button1 => m_Button1;
		private ICheckBox CheckBox2 => m_CheckBox2;

		#endregion

		#region Screen Tags
		private static Boolean IsRunningWeb = false;
		/// <summary>
		/// Keys are variable names exactly as passed to setScreenTag, compared with the default
		/// case-sensitive string comparer.
		/// </summary>
		private Dictionary<string, ScriptTagWrapper> m_ScreenTags = new Dictionary<string, ScriptTagWrapper>();

		/// <summary>
		/// ScreenTagChanging fires before the write, so its handlers still see the old binding
		/// through getScreenTag, and ScreenTagChanged fires after it. The indexer assignment
		/// replaces an existing entry instead of throwing on a duplicate name.
		/// </summary>
		public void setScreenTag(string varName, ScriptTagWrapper tag)
		{
			OnScreenTagChanging(varName);
			m_ScreenTags[varName] = tag;
			OnScreenTagChanged(varName);
		}

		public ScriptTagWrapper getScreenTag(string varName)
		{
			return m_ScreenTags.TryGetValue(varName, out var tag) ? tag : null;
		}

		/// <summary>
		/// Example: "#Motor.Speed" splits into "#Motor" and "Speed". Every "#" is removed from the
		/// first part, giving "Motor". If that tag's _Name is "Area/Line/MotorTag", the last path
		/// segment "MotorTag" is kept, and "MotorTag.Speed" is passed on. Any exception, including
		/// one from NormalizeRuntimeCall, yields null.
		/// </summary>
		public object getScreenTagValue(string screenTagExpr)
		{
			try
			{
				string[] parts = new string[] {screenTagExpr};
				if(screenTagExpr.Contains('.'))
				{
					parts =screenTagExpr.Split('.');
				}
				
				// getScreenTag returns null for a name never bound, so this dereference throws and the
				// method falls through to return null.
				string knownTag = getScreenTag(parts[0].Replace("#", ""))._Name.Split('/').Last();
				if(parts.Length > 1)
                {
					// Only the first segment is remapped; the rest are appended back unchanged,
					// joined by dots.
					for (int i = 1; i < parts.Length; i++)
					{
						knownTag = knownTag + "." + parts[i];
					}
                }
				return ScreenTagItem.NormalizeRuntimeCall(knownTag);
			}
			catch
			{
			}

			return null;
		}

		#endregion

		#region Events


		public event ScreenTagChangingHandler ScreenTagChanging;
		/// <summary>
		/// Any subscription with the same method and target is removed first, so registering one
		/// handler twice leaves a single subscription and it is invoked once.
		/// </summary>
		public void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			if (ScreenTagChanging == null)
			{
				ScreenTagChanging += handler;
			}
			else
			{
				UnregisterOnScreenTagChanging(handler);
				ScreenTagChanging += handler;
			}
		}
		public void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			if (ScreenTagChanging != null)
			{
				// GetInvocationList returns a separate array, so unsubscribing inside the loop
				// does not disturb the iteration. Matching on Method and Target also catches a
				// different delegate instance that wraps the same method on the same object.
				foreach (var d in ScreenTagChanging.GetInvocationList())
				{
					if ((d.Method == handler.Method) && (d.Target == handler.Target))
					{
						ScreenTagChanging -= (ScreenTagChangingHandler)d;
					}
				}
			}
		}
		/// <summary>
		/// Handlers run synchronously. One that throws stops setScreenTag before the dictionary is
		/// written.
		/// </summary>
		private void OnScreenTagChanging(string screenTag)
		{
			if (ScreenTagChanging != null)
			{
				this.ScreenTagChanging(screenTag);
			}
		}
		public event ScreenTagChangedHandler ScreenTagChanged;
		/// <summary>
		/// Same replace-then-add rule as RegisterOnScreenTagChanging.
		/// </summary>
		public void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if (ScreenTagChanged == null)
			{
				ScreenTagChanged += handler;
			}
			else
			{
				UnregisterOnScreenTagChanged(handler);
				ScreenTagChanged += handler;
			}
		}
		public void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if (ScreenTagChanged != null)
			{
				foreach (var d in ScreenTagChanged.GetInvocationList())
				{
					if ((d.Method == handler.Method) && (d.Target == handler.Target))
					{
						ScreenTagChanged -= (ScreenTagChangedHandler)d;
					}
				}
			}
		}
		private void OnScreenTagChanged(string screenTag)
		{
			if (ScreenTagChanged != null)
			{
				this.ScreenTagChanged(screenTag);
			}
		}
		/// <summary>
		/// The null checks cover a Document that was never assigned and a lookup that found no
		/// object.
		/// </summary>
		public void Dispose()
		{
			if (TextBox2 != null)
			{
				TextBox2.Dispose();
			}
			if (Label4 != null)
			{
				Label4.Dispose();
			}
			if (Button6 != null)
			{
				Button6.Dispose();
			}
			if (ComboBox1 != null)
			{
				ComboBox1.Dispose();
			}
			if (Label1 != null)
			{
				Label1.Dispose();
			}
			if (TextBox1 != null)
			{
				TextBox1.Dispose();
			}
			if (ComboBox2 != null)
			{
				ComboBox2.Dispose();
			}
			if (Label2 != null)
			{
				Label2.Dispose();
			}
			if (Label3 != null)
			{
				Label3.Dispose();
			}
			if (CheckBox1 != null)
			{
				CheckBox1.Dispose();
			}
			if (TextBox3 != null)
			{
				TextBox3.Dispose();
			}
			if (Label5 != null)
			{
				Label5.Dispose();
			}
			if (Button1 != null)
			{
				Button1.Dispose();
			}
			if (CheckBox2 != null)
			{
				CheckBox2.Dispose();
			}

			// Because the field is static, disposing one instance also clears the window for any
			// other live instance.
			m_oWindow = null;	//Have to be last
		}

		#endregion

		#region Custom Code

		public void OnOpen(ILogicalUnit sender)
		{
			// A single empty key mapped to an empty string is passed as the filter; SVTags.Filter
			// decides what that returns, and each tag name found is listed.
			var tags = new Dictionary<string, List<string>> { { "", new List<string>() { "" } } };

			var tagNames = SVTags.Filter(tags, false);
			foreach (var item in tagNames)
			{
				ComboBox2.InsertItem(item);
			}

			// Order matters: SelectedIndex 1 below is zero-based and selects "Byte".
			ComboBox1.InsertItem("Bool");
			ComboBox1.InsertItem("Byte");
			ComboBox1.InsertItem("Date");
			ComboBox1.InsertItem("DInt");
			ComboBox1.InsertItem("DWord");
			ComboBox1.InsertItem("Int");
			ComboBox1.InsertItem("LReal");
			ComboBox1.InsertItem("Real");
			ComboBox1.InsertItem("SInt");
			ComboBox1.InsertItem("UDInt");
			ComboBox1.InsertItem("USInt");
			ComboBox1.InsertItem("Word");

			ComboBox1.SelectedIndex = 1;
			// Preselects the first tag name returned by the filter.
			ComboBox2.SelectedIndex = 0;
			TextBox1.Text = "S7_1200";
		}

		/// <summary>
		/// The tag selected in ComboBox2 is removed from the driver named in TextBox1 and then
		/// appended again with TextBox2's address and ComboBox1's data type. This replaces the
		/// tag's settings. The append runs after the pause whatever the removal did.
		/// </summary>
		public void Button6_MouseUp(ILogicalUnit sender)
		{
			var tagSettings = new Dictionary<string, string>()
			{
				["Address"] = TextBox2.Text,
				["DataType"] = ComboBox1.SelectedText
			};

			SVDrivers.RemoveTags(TextBox1.Text, "Siemens", ComboBox2.SelectedText);
			SVApplications.Sleep(1000);
			SVDrivers.AppendTags(TextBox1.Text, "Siemens", ComboBox2.SelectedText, tagSettings);
		}

		/// <summary>
		/// Sends the check box state as it is read at mouse-up for the driver named in TextBox1.
		/// </summary>
		public void CheckBox1_MouseUp(ILogicalUnit sender)
		{
			SVDrivers.SetTagChangedOnWrite(TextBox1.Text, "Siemens", CheckBox1.IsChecked);
		}

		public void Button1_MouseUp(ILogicalUnit sender)
		{
			// Empty, non-numeric or out-of-range text sends no refresh time.
			if (!Int32.TryParse(TextBox3.Text, out int time))
			{
				return;
			}
			// TryParse accepts zero and negative values, and they are passed on unchanged. For
			// example, "250" sends 250 together with CheckBox2's current state.
			SVDrivers.SetRefreshTimeOnRead(TextBox1.Text, "Siemens", CheckBox2.IsChecked, time);
		}

		/// <summary>
		/// Hands the startup event to the service-client helper under the name "Startup".
		/// </summary>
		public void Startup(ILogicalUnit sender)
		{
			RunServiceClientHelper.RunServiceClient("Startup");
		}

		#endregion
	}
}
