// The runtime's part: opens the screen on the given tags, then types into and clicks its controls, a line of
// standard input at a time: "Control text" types or selects the text, "Control" alone clicks the control.
using System;
using System.Linq;
using Graphics.Objects;
using Graphics.Objects.ScriptObjects;
using Kernel.SF.MessengerEngine;
using PHIFunctionLibrary.Libs;
using SmartView.CustomLogic;

// Opens the screen on the tags given as arguments, then handles each input line until standard
// input ends, printing the box values and every SVDrivers configuration after each line.
SVTags.Tags.AddRange(args);
var document = new GDocument("ScrSetDrvSiemensTpl01.xml");
var screen = new ScrSetDrvSiemensTpl01 { Document = document };
screen.Startup(document);
screen.OnOpen(document);
Console.WriteLine("Service clients started: " + string.Join(", ", RunServiceClientHelper.Started));

string line;
while ((line = Console.ReadLine()) != null)
{
	// The count of 2 keeps the rest of the line as one text, spaces included: "Name Hello world"
	// gives "Name" and "Hello world".
	var words = line.Trim().Split(' ', 2);
	var control = (GraphicObject)document.getScriptGraphicObjectByName(words[0]);
	if (control == null)
	{
		Console.WriteLine("No control " + words[0]);
		continue;
	}
	if (words.Length > 1)
	{
		if (control is TextBox textBox) textBox.Text = words[1];
		// Text that is not among the items gives index -1.
		if (control is ComboBox comboBox) comboBox.SelectedIndex = comboBox.Items.IndexOf(words[1]);
	}
	else
	{
		// The box is toggled before the handler runs, so the handler reads the new state.
		if (control is CheckBox checkBox) checkBox.IsChecked = !checkBox.IsChecked;
		try
		{
			// Only a public method is found; a control without one is just toggled or ignored.
			typeof(ScrSetDrvSiemensTpl01).GetMethod(words[0] + "_MouseUp")?.Invoke(screen, new object[] { control });
		}
		catch (Exception e)
		{
			// Exceptions thrown inside the invoked method arrive wrapped, so the inner message is
			// shown.
			Console.WriteLine("Script error: " + (e.InnerException ?? e).Message);
		}
	}
	// Objects other than text, combo and check boxes map to null and are dropped.
	Console.WriteLine(string.Join("  ", document.Objects.Select(o => o switch
	{
		TextBox t => $"{o.Name}={t.Text}",
		ComboBox c => $"{o.Name}={c.SelectedText}",
		CheckBox b => $"{o.Name}={b.IsChecked}",
		_ => null
	}).Where(s => s != null)));
	foreach (var (key, c) in SVDrivers.Configurations)
	{
		var tags = c.Tags.Select(e => e.Tag + " " + string.Join(" ", e.Settings.Select(s => s.Key + "=" + s.Value)));
		Console.WriteLine($"  {key.Instance}/{key.Driver}: tags [{string.Join("; ", tags)}], changed on write {c.TagChangedOnWrite}, refresh on read {c.RefreshOnRead} every {c.RefreshTimeOnRead} ms");
	}
}
screen.Dispose();
