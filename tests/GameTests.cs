/*
 * Drives the game end to end through a `Scene` built from lane strings, sends it text commands and
 * checks the one-line status each command returns. The constructor gives every test a fresh
 * temporary save folder, the invariant UI culture and a reset `Engine`. `Launch` rebuilds the
 * scene the way a new process would, and `Play` also starts a hosted game. `Do` runs commands in
 * order and returns only the last result. Private members are reached through reflection, so
 * renaming them breaks these tests at run time rather than at compile time.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the start program's scene and commands. The engine and the game keep
/// static state, so the tests run one at a time, each with its own save folder.
/// </summary>
public class GameTests : System.IDisposable
{
	/// <summary>
	/// Plain lane placed before, between or after the lanes a test is about; in the camera-death
	/// case a run on it ends with the hero at x=1.
	/// </summary>
	const string Grass = "0 #.........#";
	/// <summary>
	/// Replaced on every `Launch`, so objects fetched before a relaunch belong to the old scene.
	/// </summary>
	Scene scene;

	public GameTests()
	{
		// A new folder per test keeps saved files such as playerInfo.dat from leaking between
		// tests; `Dispose` removes it.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		// Fixes the device language for first launches; tests that need another device language
		// set it after this and before `Launch`.
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		// Runs before the test body, so preferences and files a test writes afterwards are what
		// its first launch reads.
		Engine.Reset();
	}

	public void Dispose()
	{
		// Recursive, so save files written by the game go with the folder.
		Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>A new launch of the program, with the statics that a new process starts with.</summary>
	void Launch(params string[] lanes)
	{
		// Sets the private static `GameOver` field back to null so nothing an earlier scene left
		// there reaches the new launch; if the field is renamed, `GetField` returns null and this
		// line throws.
		typeof(GameEventManager).GetField("GameOver", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		// Flask effects and the reversed-traffic test change this static, so it is restored before
		// every launch.
		MainCharacter.deltaTimeCoeff = 1;
		scene = Scene.Launch(lanes);
	}

	void Play(params string[] lanes)
	{
		Launch(lanes);
		// Leaves the scene on the game screen, ready for swipes and waits.
		Do("FloorManager.NewGameHosted start");
	}

	string Do(params string[] commands)
	{
		// `ToList` forces every command to run in order before `Last` picks the final status; an
		// empty command list makes `Last` throw.
		return commands.Select(scene.Command).ToList().Last();
	}

	static void SaveHeroes(string lastHero, string owned)
	{
		// First line is the last hero's index, second the seven owned flags in hero-screen order;
		// index 2 is Robot, shown as 3/7.
		File.WriteAllLines(Path.Combine(Application.persistentDataPath, "playerInfo.dat"), new[] { lastHero, owned });
	}

	[Fact]
	public void Launch_ShowsTheSavedHeroStarsAndLanguage()
	{
		SaveHeroes("2", "1,0,1,0,0,0,0");
		PlayerPrefs.SetInt("stars", 7);
		PlayerPrefs.SetString("playersLang", "es");
		Launch(Grass);
		// Score stays empty until a game starts, and fps=-1 is what a launch without power saving
		// reports.
		Assert.Equal("screen=start x=0.00 z=0.00 score= stars=7 chests=x0 hero=robot anim=- flask=- fps=-1 volume=1 lang=es", scene.Status());
		Assert.Equal("Toca para jugar", scene.localize.start_tap.text);
	}

	[Theory]
	[InlineData("ru-RU", "ru", "Нажми, чтобы играть")]
	[InlineData("fr-FR", null, "Tap to play")]
	public void FirstLaunch_SavesTheDeviceLanguageOnlyWhenItHasAFile(string culture, string saved, string tapLabel)
	{
		// Russian has a language file, so it is shown and saved; French has none, so English is
		// shown and nothing is saved, which makes `GetString` return the null default.
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		Launch(Grass);
		Assert.Equal(tapLabel, scene.localize.start_tap.text);
		Assert.Equal(saved, PlayerPrefs.GetString("playersLang", null));
	}

	[Fact]
	public void NewGameHosted_RunsTheHeroAndCameraAndResetsThemAfterADeath()
	{
		Launch(Grass, "0 ~~~~~~~~~~~");
		// A tap on the start screen does not start a run, so the camera keeps its start x of -4.
		Assert.StartsWith("screen=start x=0.00", Do("tap", "wait 1"));
		Assert.Equal(-4, scene.camera.transform.position.x);
		Assert.StartsWith("screen=game x=0.00 z=0.00 score=0 stars=0 chests=x0 hero=lumberjack anim=water", Do("FloorManager.NewGameHosted start", "wait 0.5", "tap"));
		Assert.True(scene.camera.transform.position.x > -4);
		// The run ended in water, and 1.5 s later the restart screen reports the hero at x=1.
		Assert.StartsWith("screen=restart x=1.00", Do("wait 1.5"));
		Assert.StartsWith("screen=game x=0.00 z=0.00 score=0 stars=0 chests=x0 hero=lumberjack anim=aliveagain", Do("FloorManager.NewGameHosted restart"));
		// A restart puts the camera back at -4, compared to one decimal place.
		Assert.Equal(-4, scene.camera.transform.position.x, 1);
	}

	[Fact]
	public void Swipes_MoveOneCellAndOneMoreIsKeptDuringAJump()
	{
		Play(Grass, Grass);
		// Left raises z by one, right lowers it, and back lowers x and the score.
		Assert.Contains("x=1.00 z=0.00 score=1", Do("tap", "wait 0.3"));
		Assert.Contains("x=1.00 z=1.00", Do("left", "wait 0.3"));
		Assert.Contains("x=1.00 z=0.00", Do("right", "wait 0.3"));
		Assert.Contains("x=0.00 z=0.00 score=0", Do("back", "wait 0.3"));
		// Two lefts during one jump move only one cell, so z ends at 1, not 2.
		Assert.Contains("x=1.00 z=1.00 score=1", Do("tap", "left", "left", "wait 0.6"));
	}

	[Fact]
	public void BordersBounceAndATreeFallsAfterTwoHits()
	{
		Play("0 ....#......", "0 .....T.....");
		// A swipe into the border leaves the hero in place and plays the border animation.
		Assert.Contains("x=0.00 z=0.00 score=0 stars=0 chests=x0 hero=lumberjack anim=playerBorder", Do("left", "wait 0.3"));
		var tree = Engine.Components<Trees>().Single();
		// The first hit only marks the tree damaged and hides its first child; the second hides
		// the whole tree, and the third tap walks through.
		Assert.Contains("x=0.00 z=0.00 score=0 stars=0 chests=x0 hero=lumberjack anim=playerHit", Do("tap", "wait 0.3"));
		Assert.Equal("damaged_tree", tree.gameObject.tag);
		Assert.False(tree.transform.GetChild(0).gameObject.activeSelf);
		Do("tap", "wait 0.3");
		Assert.False(tree.gameObject.activeSelf);
		Assert.Contains("x=1.00", Do("tap", "wait 0.3"));
	}

	[Theory]
	[InlineData("3 ....C......", "left", "z=1.00 score=0 stars=0 chests=x0 hero=lumberjack anim=aliveagain")]
	[InlineData("-3 ......C....", "right", "z=-1.00 score=0 stars=0 chests=x0 hero=lumberjack anim=aliveagain")]
	[InlineData("0.5 ....C......", "left", "anim=hitCar")]
	[InlineData("-3 ....C......", "left", "anim=hitCar")]
	public void ASidewaysJumpDodgesACarOnlyWhenItIsPredictedPastTheLandingCell(string road, string swipe, string expected)
	{
		Play(road);
		// Per these cases, a car lane with speed 3 or -3 is dodged by swiping the right way, while
		// a slow car or a swipe into the car's path ends in a hit.
		Assert.Contains(expected, Do(swipe, "wait 0.5"));
	}

	[Fact]
	public void ACarHittingTheHeroEndsTheRunAndTheRestartScreenFollowsASecondLater()
	{
		Play("-3 ...C.......");
		// The death shows at 0.5 s, the game screen holds through 1.3 s, and the restart screen
		// appears by 1.5 s.
		Assert.StartsWith("screen=game x=0.00 z=0.00 score=0 stars=0 chests=x0 hero=lumberjack anim=playerDies", Do("wait 0.5"));
		Assert.StartsWith("screen=game", Do("wait 0.8"));
		Assert.StartsWith("screen=restart", Do("wait 0.2"));
	}

	[Theory]
	[InlineData("anim=water", "0 ~~~~~~~~~~~")]
	[InlineData("anim=hitCar", "0 ....RRR....")]
	[InlineData("z=-", "-6 ..FF.......")]
	[InlineData("z=10", "2 ~~~~===~~~~")]
	[InlineData("x=1.00 z=0.00", Grass)]
	public void WaterVehiclesDriftingOffALogAndTheCameraEachEndTheRun(string seen, string lane)
	{
		Play(Grass, lane);
		// Twelve seconds is long enough for each lane's hazard, or the catching-up camera on the
		// grass case, to end the run.
		string status = Do("tap", "wait 12");
		Assert.StartsWith("screen=restart", status);
		Assert.Contains(seen, status);
	}

	[Fact]
	public void UnderReversedTrafficAWaterDeathAimsWhereTheFarLogDrifts()
	{
		Play(Grass, "1.5 ~~==~~~~~~~");
		// Set after `Play`, because `Launch` resets it to 1.
		MainCharacter.deltaTimeCoeff = -1;
		Assert.Contains("x=1.00 z=-0.30 score=0 stars=0 chests=x0 hero=lumberjack anim=water", Do("tap", "wait 1.2"));
	}

	[Fact]
	public void AHeroLandsOnTheNearestSeatOfALogAndRidesIt()
	{
		Play(Grass, "1.5 ~~~~===~~~~");
		var log = Engine.Components<WaterEnemies>().Single().transform;
		Do("tap", "wait 0.5");
		// The hero lands within 0.05 of the log's z and still rides there a second later.
		Assert.InRange(scene.hero.transform.position.z - log.position.z, -0.05f, 0.05f);
		Assert.True(scene.hero.touchingBrevno);
		Do("wait 1");
		Assert.InRange(scene.hero.transform.position.z - log.position.z, -0.05f, 0.05f);
	}

	[Theory]
	[InlineData(3, 4.3f, 4f, 4.5f)]
	[InlineData(3, 3.8f, 4f, 3.5f)]
	[InlineData(4, 4.3f, 4f, 4f)]
	[InlineData(4, 4.8f, 4f, 5f)]
	[InlineData(4, 3.4f, 4f, 3f)]
	public void TheNearestLogSeatIsTaken(int width, float target, float log, float seat)
	{
		var seats = typeof(MainCharacter).GetMethod("GivePositionOnBrevno", BindingFlags.Instance | BindingFlags.NonPublic);
		// Invokes the private seat chooser with width, target and log position; per these cases a
		// width-3 log at 4 offers seats 3.5 and 4.5, and a width-4 log offers 3, 4 and 5, so
		// target 4.8 lands on 5.
		Assert.Equal(seat, (float)seats.Invoke(new MainCharacter(), new object[] { width, target, log }), 4);
	}

	[Fact]
	public void PickupsGiveAChestFlaskStarsWithAnEffectAndUnlockTheSecretHeroes()
	{
		Play(Grass, "0 .....$.....", "0 .....*.....", "0 .....!.....", "0 .....!.....", "0 .....!.....", "0 .....h.....", "0 .....k.....", "0 .....p.....");
		// Disabled so the catching-up camera cannot end the run during the five-second waits
		// below.
		scene.camera.enabled = false;
		Do("tap", "wait 0.3");
		Assert.Equal(1, GameEventManager.AmountsOfChests);
		var flower = Engine.Components<Flower>().Single().gameObject;
		Do("tap", "wait 0.3");
		Assert.False(flower.activeSelf);
		// Each flask pickup brings the star total to 1, 3, then 6, starts a visible effect within
		// 0.1 s and ends it within 5 s.
		foreach (var stars in new[] { 1, 3, 6 })
		{
			Assert.Contains("stars=" + stars, Do("tap", "wait 0.3"));
			Assert.DoesNotContain("flask=-", Do("wait 0.1"));
			Assert.Contains("flask=-", Do("wait 5"));
		}
		// The last three pickups set owned flags 4, 5 and 6 and leave the rest as they were.
		Do("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3");
		Assert.Equal(new[] { 1, 0, 0, 0, 1, 1, 1 }, scene.floor.gameControl.playerData.massivOfAvaliableHeroes1000);
	}

	[Theory]
	[InlineData(1), InlineData(2), InlineData(3), InlineData(4), InlineData(5), InlineData(6), InlineData(7), InlineData(8), InlineData(9), InlineData(10)]
	public void EachFlaskEffectIsUndoneExactly(int effect)
	{
		Play(Grass);
		// Each effect from 1 to 10 is switched on and then off through the private method, and the
		// state must come back exactly.
		var effects = typeof(MainCharacter).GetMethod("EffectsAfterFlask", BindingFlags.Instance | BindingFlags.NonPublic);
		string before = EffectState();
		effects.Invoke(scene.hero, new object[] { effect, true });
		Do("wait 1");
		Assert.NotEqual(before, EffectState());
		effects.Invoke(scene.hero, new object[] { effect, false });
		Do("wait 1");
		Assert.Equal(before, EffectState());
	}

	string EffectState()
	{
		var models = scene.hero.transform.GetChild(0);
		// `Single` throws unless exactly one model under the hero's first child has its renderer
		// enabled.
		var shown = Enumerable.Range(0, models.childCount).Select(models.GetChild).Single(m => m.GetComponent<MeshRenderer>().enabled);
		var reverse = typeof(MainCharacter).GetField("minusOdinEffectFLask", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.hero);
		// Covers the visible model, its scale and shadows, jump power, the private reverse flag,
		// the time coefficient and both light values, so any of them left changed fails the test.
		return string.Join(" ", shown.name, shown.localScale.x, shown.localScale.y, shown.localScale.z, shown.GetComponent<MeshRenderer>().shadowCastingMode,
			scene.hero.jumpPower, reverse, MainCharacter.deltaTimeCoeff, scene.canvases.mainLight.intensity, scene.canvases.mainLightStrength);
	}

	[Fact]
	public void TheCameraCatchesUpWithTheSquareOfItsLagFollowsSidewaysAndSpeedsUp()
	{
		Play(Grass, Grass, Grass, Grass);
		var camera = scene.camera.transform;
		float Advance()
		{
			float x = camera.position.x;
			// Advances exactly one frame, so the returned x change is one frame's camera step.
			Engine.Frame();
			return camera.position.x - x;
		}
		// How far the camera trails the hero beyond its fixed offset.
		float Lag() => MainCharacter.distanceTravelled - camera.position.x - scene.camera.offset;

		// At the start the camera moves 0.3/60 per frame.
		Assert.Equal(0.3f / 60, Advance(), 5);
		Do("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3");
		float lag = Lag();
		Assert.True(lag > 1);
		// Once the lag is over 1, the step is 0.3·lag²/60; a lag of 2 gives 0.02 per frame.
		Assert.Equal(0.3f * lag * lag / 60, Advance(), 4);
		Do("Cameraa.SpeedUpCamera");
		lag = Lag();
		// After `SpeedUpCamera` the factor becomes 0.5, so a lag of 2 gives about 0.033.
		Assert.Equal(0.5f * lag * lag / 60, Advance(), 4);
		Do("left", "wait 0.3", "left", "wait 2");
		// After two lefts the camera z follows sideways into the 1.29 to 2 range.
		Assert.InRange(camera.position.z, 1.29f, 2f);
	}

	[Fact]
	public void TheCameraEndsTheRunWhenLessThanTwoUnitsBehindAndShakes()
	{
		Play(Grass);
		var camera = scene.camera.transform;
		// With the hero standing still, the kill comes between 6.6 s and 6.7 s.
		Do("wait 6.6");
		Assert.False(MainCharacter.killMainCharacter);
		Do("wait 0.1");
		Assert.True(MainCharacter.killMainCharacter);
		// The kill shakes the camera off y=10; half a second later it is back at 10 and disabled.
		Assert.NotEqual(10f, camera.position.y);
		Do("wait 0.5");
		Assert.Equal(10f, camera.position.y, 4);
		Assert.False(scene.camera.enabled);
	}

	[Fact]
	public void TheSoundSwitchMutesAndUnmutes()
	{
		Launch(Grass);
		// The same command toggles, so calling it twice restores the volume.
		Assert.EndsWith("volume=0 lang=en", Do("Cameraa.TurnMusicOff"));
		Assert.True(scene.camera.soundsOFF.activeSelf && !scene.camera.soundsON.activeSelf);
		Assert.EndsWith("volume=1 lang=en", Do("Cameraa.TurnMusicOff"));
		Assert.True(scene.camera.soundsON.activeSelf && !scene.camera.soundsOFF.activeSelf);
	}

	[Fact]
	public void OpeningChestsSpendsThemShowsTheirHeroAndPlaysIt()
	{
		PlayerPrefs.SetInt("chests", 2);
		Launch(Grass);
		// Opening spends one of two chests, and the hero name stays empty until the delayed step.
		Assert.StartsWith("screen=openedHero[] x=0.00 z=0.00 score= stars=0 chests=x1", Do("MainCharacter.OpenChest"));
		Assert.Matches(@"^screen=openedHero\[(Farmer|Robot)\]", Do("MainCharacter.DelayedOpenChest"));
		Assert.StartsWith("screen=chests x", Do("MainCharacter.BackFromOpenedChest"));
		// Straight after coming back, the open button is not shown; after a one-second wait it
		// works again.
		Assert.StartsWith("button not shown", Do("MainCharacter.OpenChest"));
		string opened = Regex.Match(Do("wait 1", "MainCharacter.OpenChest", "MainCharacter.DelayedOpenChest"), @"openedHero\[(\w+)").Groups[1].Value;
		string playing = Do("MainCharacter.PlayFromOpenedChest");
		Assert.StartsWith("screen=game x=0.00 z=0.00 score=0", playing);
		Assert.Contains("chests=x0 hero=" + opened.ToLowerInvariant(), playing);
		// With no chests left, the status carries "+no-chests" for less than a second.
		Assert.Contains("+no-chests", Do("wait 1", "MainCharacter.OpenChest"));
		Assert.DoesNotContain("+no-chests", Do("wait 1"));
		Launch(Grass);
		Assert.Contains("chests=x0 hero=" + opened.ToLowerInvariant(), scene.Status());
	}

	[Fact]
	public void ChestsDropOnlyTheTwoChestHeroesAndPayTwentyStarsForOneAlreadyOwned()
	{
		PlayerPrefs.SetInt("chests", 30);
		Launch(Grass);
		var owned = scene.floor.gameControl.playerData.massivOfAvaliableHeroes1000;
		for (int i = 0; i < 30; i++)
		{
			var before = (int[])owned.Clone();
			int stars = GameEventManager.TotalStars;
			// Only Farmer (owned index 1) or Robot (index 2) drops, and the suffix appears exactly
			// when that hero was already owned.
			var shown = Regex.Match(Do("wait 1", "MainCharacter.OpenChest", "MainCharacter.DelayedOpenChest"), @"openedHero\[(Farmer|Robot)( Already yours! \+20 stars)?\]");
			Assert.True(shown.Success);
			bool already = before[shown.Groups[1].Value == "Farmer" ? 1 : 2] == 1;
			Assert.Equal(already, shown.Groups[2].Success);
			Assert.Equal(stars + (already ? 20 : 0), GameEventManager.TotalStars);
		}
		Assert.Equal(new[] { 1, 1, 1, 0, 0, 0, 0 }, owned);
	}

	[Fact]
	public void TheHeroScreenBrowsesBothWaysAndPlaysOnlyOwnedHeroes()
	{
		SaveHeroes("0", "1,0,1,0,0,0,0");
		Launch(Grass);
		// `true` opens the picker from the start screen, so only the back-to-start button shows;
		// `false` is the restart path.
		Assert.StartsWith("screen=changeHero[Lumberjack 1/7]", Do("MainCharacter.ChangeHero true"));
		Assert.True(scene.canvases.backToStartButton.activeSelf && !scene.canvases.backToRestartButton.activeSelf);
		// Left from the first hero wraps to the seventh, and a locked hero that cannot be bought
		// with stars shows neither buy button.
		Assert.StartsWith("screen=changeHero[Car 7/7 locked]", Do("MainCharacter.LeftButton"));
		Assert.False(scene.hero.buyButtonInChanging.activeSelf || scene.hero.buyButtonForRich.activeSelf);
		Assert.StartsWith("screen=changeHero[Lumberjack 1/7]", Do("MainCharacter.RightButton"));
		Assert.StartsWith("screen=changeHero[Farmer 2/7 locked]", Do("MainCharacter.RightButton"));
		Assert.True(scene.hero.buyButtonInChanging.activeSelf && !scene.hero.buyButtonForRich.activeSelf);
		// A locked hero cannot be started.
		Assert.StartsWith("button not shown", Do("MainCharacter.StartGameFromChangingCanvas"));
		Assert.StartsWith("screen=start", Do("MainCharacter.BackToStartFromChanging"));
		Do("MainCharacter.ChangeHero false");
		Assert.True(scene.canvases.backToRestartButton.activeSelf && !scene.canvases.backToStartButton.activeSelf);
		// The only check is that the random pick does not land on 1/7.
		Assert.DoesNotContain(" 1/7", Do("MainCharacter.RandomHeroActivate"));
		Assert.StartsWith("screen=restart", Do("MainCharacter.BackToRestartFromChanging"));
		Assert.StartsWith("screen=changeHero[Robot 3/7]", Do("MainCharacter.ChangeHero false", "MainCharacter.RightButton", "MainCharacter.RightButton"));
		Assert.StartsWith("screen=game x=0.00 z=0.00 score=0 stars=0 chests=x0 hero=robot", Do("MainCharacter.StartGameFromChangingCanvas"));
		// The hero started from the picker is saved as the last hero.
		Launch(Grass);
		Assert.Contains("hero=robot", scene.Status());
	}

	[Fact]
	public void BuyingAHeroUnlocksAndSavesItOnlyWhenTheStoreSaysPaid()
	{
		Launch(Grass);
		Do("MainCharacter.ChangeHero true", "MainCharacter.RightButton", "MainCharacter.RightButton");
		Assert.StartsWith("screen=changeHero[Captain 4/7 locked]", Do("MainCharacter.RightButton"));
		Assert.True(scene.hero.buyButtonForRich.activeSelf && !scene.hero.buyButtonInChanging.activeSelf);
		// Before the store is marked paid, the rich purchase leaves Captain locked.
		Assert.StartsWith("screen=changeHero[Captain 4/7 locked]", Do("MainCharacter.BuyRichCapitan", "MainCharacter.LeftButton", "MainCharacter.RightButton"));
		Store.InAppStore.SetPaidForTest(true);
		// Both purchases succeed once the store reports paid, so Farmer and Captain are unlocked
		// after the relaunch.
		Do("MainCharacter.BuyRichCapitan", "MainCharacter.LeftButton", "MainCharacter.LeftButton", "MainCharacter.BuyCurrentHero");
		Launch(Grass);
		Assert.StartsWith("screen=changeHero[Farmer 2/7]", Do("MainCharacter.ChangeHero true", "MainCharacter.RightButton"));
		Assert.StartsWith("screen=changeHero[Captain 4/7]", Do("MainCharacter.RightButton", "MainCharacter.RightButton"));
	}

	[Theory]
	[InlineData("ButtonEnglishPressed", "en", "Tap to play")]
	[InlineData("ButtonRussianPressed", "ru", "Нажми, чтобы играть")]
	[InlineData("ButtonEsPressed", "es", "Toca para jugar")]
	[InlineData("ButtonDePressed", "de", "Tippen zum Spielen")]
	[InlineData("ButtonJaPressed", "ja", "タップでスタート")]
	[InlineData("ButtonUkPressed", "uk", "Торкнись, щоб грати")]
	public void ALanguageButtonTranslatesEveryLabelSavesItAndClosesThePicker(string button, string code, string tapLabel)
	{
		// A German device culture, so each button has to override the language picked at first
		// launch.
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		Launch(Grass);
		Do("Localize.LangPressed");
		Assert.True(scene.localize.lang.enabled);
		Assert.EndsWith("lang=" + code, Do("Localize." + button));
		Assert.False(scene.localize.lang.enabled);
		Assert.Equal(tapLabel, scene.localize.start_tap.text);
		// Every public `Text` field on `Localize` must have text after the switch.
		var labels = typeof(Localize).GetFields().Where(f => f.FieldType == typeof(Text)).Select(f => ((Text)f.GetValue(scene.localize)).text);
		Assert.DoesNotContain(null, labels);
		Assert.Equal(code, PlayerPrefs.GetString("playersLang", null));
		string[] Keys(string language) => File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Languages", language + ".txt")).Select(l => l.Split('=')[0]).ToArray();
		// Array equality also checks order, so each language file must list the English keys in
		// the same order.
		Assert.Equal(Keys("en"), Keys(code));
	}

	[Fact]
	public void PowerSavingSwitchesTheFrameRateAndLabelAndSurvivesARelaunch()
	{
		Launch(Grass);
		// `ShadowTurning` toggles between 30 and 60 fps and keeps the labels in step.
		Assert.Contains("fps=30", Do("Localize.ShadowTurning"));
		Assert.True(scene.localize.energyON.enabled && !scene.localize.energyOFF.enabled);
		Launch(Grass);
		Assert.Contains("fps=30", scene.Status());
		Assert.True(scene.localize.energyON.enabled && !scene.localize.energyOFF.enabled);
		Assert.Contains("fps=60", Do("Localize.ShadowTurning"));
		Assert.True(scene.localize.energyOFF.enabled && !scene.localize.energyON.enabled);
		Launch(Grass);
		// After switching back, a relaunch reports -1 rather than 60.
		Assert.Contains("fps=-1", scene.Status());
	}

	[Fact]
	public void StarsChestsUnlockedHeroesAndTheLastHeroSurviveARelaunch()
	{
		Play(Grass, "0 .....$.....", "0 .....$.....", "0 .....h.....", "0 .....!.....");
		// The long wait lets the camera end the run, so the collected values are saved.
		Do("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 16");
		Do("MainCharacter.OpenChest", "MainCharacter.DelayedOpenChest", "MainCharacter.PlayFromOpenedChest");
		string hero = scene.hero.nameOfCurrentCharacter;
		Launch(Grass);
		// One flask gave one star, and one of the two chests was spent opening a hero.
		Assert.Contains("stars=1 chests=x1 hero=" + hero, scene.Status());
		Assert.Equal(1, scene.floor.gameControl.playerData.massivOfAvaliableHeroes1000[6]);
	}
}
