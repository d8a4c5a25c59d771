/*
 * Checks localisation. Each language button on the settings screen switches the visible texts to
 * the values in that locale's strings file, and the choice survives a restart. LocaleManager's
 * lookup gives back the key itself when the key or the locale's table is missing. Expected texts
 * are read from the resource files rather than written into the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using branoren;
using galveLix;
using Xunit;

public class LocaleTests : MenusPlay
{
	// the value of a key in a locale's table file
	static string table(string locale, string key)
	{
		foreach (string line in File.ReadAllLines(Path.Combine(UnityEngine.StandIn.ResourcesFolder, "Locale", "strings" + locale + ".txt")))
			if (line.StartsWith(key + "=")) return line.Substring(key.Length + 1);
		// A key with no line in the file gives null.
		return null;
	}

	[Theory]
	[InlineData("ChineseButton", "_zh-cn")]
	[InlineData("UsEnglishButton", "_en-us")]
	[InlineData("EnglishButton", "_en-en")]
	[InlineData("FrenchButton", "_fr")]
	[InlineData("GermanButton", "_de")]
	[InlineData("ItalianButton", "_it")]
	[InlineData("RussianButton", "_ru")]
	[InlineData("UkrainianButton", "_uk")]
	public void languageSwitchesTextsAndIsSaved(string button, string locale)
	{
		// The run starts from a different locale, "_fr" when the target is "_de" and "_de"
		// otherwise, so the button causes a real switch.
		SettingManager.instance.locale = locale == "_de" ? "_fr" : "_de";
		main();
		cmd("click SettingsButton");
		cmd("run 1");
		cmd("click LanguageButton");
		cmd("run 1");
		Assert.Equal("", cmd("click " + button));
		cmd("run 1");
		string screen = cmd("screen");
		Assert.Contains("SettingsPanel/Panel/ContentLayout/InfoLine/Text: " + table(locale, "settings_label"), screen);
		Assert.Contains("RoadElement_start/Canvas/Text: " + table(locale, "interface_start"), screen);
		restart();
		main();
		Assert.Equal(locale, SettingManager.instance.locale);
		Assert.Contains("locale=" + locale, cmd("status"));
	}

	[Fact]
	public void missingKeyReadsAsKey()
	{
		LocaleManager.locale = "_fr";
		Assert.Equal("no_such_key", LocaleManager.getString("no_such_key"));
		Assert.Equal(table("_fr", "settings_label"), LocaleManager.getString("settings_label"));
	}

	[Fact]
	public void switchReloadsTable()
	{
		LocaleManager.locale = "_ru";
		Assert.Equal(table("_ru", "vehicle_BabyCar"), LocaleManager.getString("vehicle_BabyCar"));
		LocaleManager.locale = "_en-en";
		Assert.Equal("Beetle", LocaleManager.getString("vehicle_BugCar"));
		// "_xx" has no strings file, so the lookup falls back to the key itself.
		LocaleManager.locale = "_xx";
		Assert.Equal("vehicle_BugCar", LocaleManager.getString("vehicle_BugCar"));
	}
}
