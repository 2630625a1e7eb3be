using System.Collections.Generic;
using Graphics.Objects;
using Graphics.Objects.ScriptObjects;
using Kernel.SF.MessengerEngine;
using Kernel.Tag;
using PHIFunctionLibrary.Libs;
using SmartView.CustomLogic;
using Xunit;

// One class: the stand-in's state and the screen's window are static, so these tests run one at a time.
public class ScrSetDrvSiemensTpl01Tests
{
	private readonly GDocument document = new GDocument("ScrSetDrvSiemensTpl01.xml");
	private readonly ScrSetDrvSiemensTpl01 screen = new ScrSetDrvSiemensTpl01();

	public ScrSetDrvSiemensTpl01Tests()
	{
		// These lists are static and outlive each test instance, so they are reset here.
		SVTags.Tags.Clear();
		SVTags.Tags.AddRange(new[] { "Line1/Motor1", "Line1/Valve2", "Pump" });
		SVDrivers.Configurations.Clear();
		screen.Document = document;
	}

	/// <summary>
	/// A name that is not in the layout gives null from the lookup, and the cast passes that null
	/// through.
	/// </summary>
	private T Get<T>(string name) => (T)document.getScriptGraphicObjectByName(name);

	[Fact]
	public void OpenListsTagsAndDataTypes()
	{
		screen.OnOpen(document);

		// The tag list is expected in SVTags order, with the first tag selected and S7_1200 as the
		// default instance.
		Assert.Equal(new[] { "Line1/Motor1", "Line1/Valve2", "Pump" }, Get<ComboBox>("ComboBox2").Items);
		Assert.Equal("Line1/Motor1", Get<ComboBox>("ComboBox2").SelectedText);
		Assert.Equal(12, Get<ComboBox>("ComboBox1").Items.Count);
		Assert.Equal("Byte", Get<ComboBox>("ComboBox1").SelectedText);
		Assert.Equal("S7_1200", Get<TextBox>("TextBox1").Text);
	}

	[Fact]
	public void Button6ReplacesTheTagEntryOnTheNamedInstance()
	{
		screen.OnOpen(document);
		Get<TextBox>("TextBox1").Text = "S7_1500";
		Get<ComboBox>("ComboBox2").SelectedIndex = 1;
		Get<TextBox>("TextBox2").Text = "DB1.DBX0.0";
		screen.Button6_MouseUp(Get<Button>("Button6"));
		Get<TextBox>("TextBox2").Text = "DB1.DBW2";
		Get<ComboBox>("ComboBox1").SelectedIndex = 11;
		// Both clicks use tag index 1 (Line1/Valve2), so the second click must replace the first
		// entry rather than add one. It then carries the new address, and index 11 maps to Word.
		screen.Button6_MouseUp(Get<Button>("Button6"));

		var entry = Assert.Single(Assert.Single(SVDrivers.Configurations, c => c.Key == ("S7_1500", "Siemens")).Value.Tags);
		Assert.Equal("Line1/Valve2", entry.Tag);
		Assert.Equal("DB1.DBW2", entry.Settings["Address"]);
		Assert.Equal("Word", entry.Settings["DataType"]);
	}

	[Fact]
	public void CheckBox1SetsTagChangedOnWrite()
	{
		screen.OnOpen(document);
		Get<CheckBox>("CheckBox1").IsChecked = true;
		screen.CheckBox1_MouseUp(Get<CheckBox>("CheckBox1"));

		// The key uses the default instance that OnOpen put in TextBox1.
		Assert.True(SVDrivers.Configurations[("S7_1200", "Siemens")].TagChangedOnWrite);
	}

	[Fact]
	public void Button1SetsRefreshTimeOnlyForNumericText()
	{
		screen.OnOpen(document);
		Get<TextBox>("TextBox3").Text = "abc";
		screen.Button1_MouseUp(Get<Button>("Button1"));
		// SVDrivers creates an entry on any call, so an empty dictionary proves that non-numeric
		// text reached no driver call at all.
		Assert.Empty(SVDrivers.Configurations);

		Get<TextBox>("TextBox3").Text = "500";
		Get<CheckBox>("CheckBox2").IsChecked = true;
		screen.Button1_MouseUp(Get<Button>("Button1"));

		var configuration = SVDrivers.Configurations[("S7_1200", "Siemens")];
		Assert.True(configuration.RefreshOnRead);
		Assert.Equal(500, configuration.RefreshTimeOnRead);
	}

	[Fact]
	public void StartupRunsTheServiceClient()
	{
		screen.Startup(document);

		Assert.Contains("Startup", RunServiceClientHelper.Started);
	}

	[Fact]
	public void DisposeDisposesEveryControl()
	{
		screen.Dispose();

		Assert.All(document.Objects, o => Assert.True(o.IsDisposed));
	}

	[Fact]
	public void BoundScreenTagRaisesChangedOnceAndResolves()
	{
		var changed = new List<string>();
		screen.RegisterOnScreenTagChanged(changed.Add);
		// The same handler is registered twice, yet one change must yield a single "Motor" entry.
		screen.RegisterOnScreenTagChanged(changed.Add);
		screen.setScreenTag("Motor", new ScriptTagWrapper { _Name = "Line1/Motor1" });

		Assert.Equal(new[] { "Motor" }, changed);
		Assert.Equal(ScreenTagItem.NormalizeRuntimeCall("Motor1.Value.Bit0"), screen.getScreenTagValue("#Motor.Value.Bit0"));
		Assert.Null(screen.getScreenTagValue("#Pump.Value"));
	}
}
