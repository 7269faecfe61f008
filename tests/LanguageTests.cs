/*
 * Picks Japanese from the Escape menu's grid and checks the translated texts and the Escape menu's
 * reread skin. The finally block restores English and the menu skin, because Localizer's state
 * outlives the test.
 */
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

public class LanguageTests
{
	[Fact]
	public void ChoosingJapaneseLoadsItsTextsAndListenersRereadTheirSkins()
	{
		Play.Start("Main", advanced: true);
		var menuSkin = Localizer.Skins["menu"];
		try
		{
			Host.Press(KeyCode.Escape);
			Host.Press(KeyCode.BackQuote);
			Assert.True(Play.Shows("grid [English] | 日本語"));
			// A fresh skin swapped in before the switch lets Assert.Same prove the menu read Skins
			// again.
			Localizer.Skins["menu"] = new GUISkin { name = "menu" };
			Host.Click("日本語");
			Host.Step();
			Assert.Equal(Localizer.Language.Japanese, Localizer.appLanguage);
			Assert.True(Play.Shows("button メインメニュー") && Play.Shows("button 終了"));
			Assert.True(Play.Shows("toggle デモモード"));
			var escapeSkin = typeof(EscapeMenu).GetField("tempSkin", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.Same(Localizer.Skins["menu"], escapeSkin.GetValue(Play.Find<EscapeMenu>("Escape Menu")));
		}
		finally
		{
			Localizer.Skins["menu"] = menuSkin;
			Localizer.SetLanguage(Localizer.Language.English);
		}
	}
}
