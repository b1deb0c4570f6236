/*
 * Drives the script engine through Global.ScriptEngine.Exec and checks the resulting level, the
 * console output and files under Content/scripts. The tests cover running every shipped script,
 * missing textures and scripts, building a script file command by command, typing commands into
 * the console, changing an object by ID, ballspawner defaults and parser errors. All tests share
 * one GameFixture, so the current level and console lines carry over between tests. Tests that
 * need a known level first run newlevel, and console checks read the last lines written.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;
using Xunit;

namespace Parkza.Tests
{
    /// <summary>
    /// xUnit gives every class in the "game" collection the same fixture instance and runs those
    /// classes one after another, not in parallel.
    /// </summary>
    [Collection("game")]
    public class ScriptTests
    {
        readonly GameFixture game;

        public ScriptTests(GameFixture game)
        {
            this.game = game;
        }

        static List<string> ConsoleLines()
        {
            // The console keeps its lines in a private instance field, so reflection reads it. If
            // the field is renamed, GetField returns null and every console check fails with a
            // NullReferenceException.
            return (List<string>)typeof(GameConsole).GetField("lines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.Console);
        }

        [Fact]
        public void EveryShippedScriptBuildsANamedLevelWithBallsPlatformsAndLadders()
        {
            // Every .script file in Content/scripts under the working directory is run. The
            // extension is stripped because "run" takes the bare name.
            foreach (var script in Directory.GetFiles(Path.Combine("Content", "scripts"), "*.script").Select(Path.GetFileNameWithoutExtension))
            {
                var level = game.Get(() =>
                {
                    Global.ScriptEngine.Exec("run " + script);
                    return Global.Universe.CurrentLevel;
                });
                // The script name is the failure message, so a failing assertion names the script
                // that caused it.
                Assert.False(string.IsNullOrWhiteSpace(level.LevelName), script);
                Assert.NotEmpty(level.Balls);
                Assert.NotEmpty(level.Platform);
                Assert.NotEmpty(level.Ladders);
                Assert.NotNull(level.Background);
            }
        }

        [Fact]
        public void AMissingTextureIsNullAndAMissingScriptAnswersAnError()
        {
            Assert.Null(game.Get(() => Global.Content.GetTexture("nosuch")));
            var answer = game.Get(() => Global.ScriptEngine.Exec("run nosuch"));
            // If Exec returns something that is not a string, "as" gives null and this assertion
            // fails.
            Assert.StartsWith("ERROR: ", answer as string);
        }

        [Fact]
        public void ACreatedScriptCollectsCommandsAndRuns()
        {
            // The file is created in the same folder that the shipped-scripts test scans. The
            // finally block deletes it so a later run does not treat it as a shipped level.
            var file = Path.Combine("Content", "scripts", "madehere.script");
            try
            {
                game.Do(() =>
                {
                    var engine = Global.ScriptEngine;
                    // add2script appends the command run just before it. Trace: newlevel(Made
                    // here) becomes line one, ball(3,1,2,2) becomes line two, and
                    // newlevel(Elsewhere) is never added. Running the file therefore brings back
                    // "Made here" with one ball.
                    engine.Exec("createscript madehere");
                    engine.Exec("newlevel(Made here)");
                    engine.Exec("add2script madehere");
                    engine.Exec("ball(3,1,2,2)");
                    engine.Exec("add2script madehere");
                    engine.Exec("newlevel(Elsewhere)");
                    engine.Exec("run madehere");
                });
                Assert.Equal(new[] { "newlevel(Made here)", "ball(3,1,2,2)" }, File.ReadAllLines(file));
                Assert.Equal("Made here", game.Get(() => Global.Universe.CurrentLevel.LevelName));
                Assert.Single(game.Get(() => Global.Universe.CurrentLevel.Balls));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheConsoleRunsTypedCommandsAndShowsTheirAnswers()
        {
            var level = game.Level(1);
            var state = game.Get(() => (PlayState)Global.StateMachine.CurrentState);
            game.Press(Keys.Tab);
            Assert.True(game.Get(() => Global.Console.Visible));
            // Pressing Enter on empty input must add no console line.
            var shown = game.Get(() => ConsoleLines().Count);
            game.Press(Keys.Enter);
            Assert.Equal(shown, game.Get(() => ConsoleLines().Count));

            // "foo" is not a known command, so it checks the unknown-command answer. The other
            // four commands change the level, its effects and player one's weapon.
            foreach (var command in new[] { "ball(3,1,2,2)", "ladder(5,3)", "effect snow", "weapon lazer", "foo" })
            {
                game.Type(command);
                game.Press(Keys.Enter);
            }
            var lines = game.Get(() => ConsoleLines().ToList());
            // The console echoes each typed command with a "> " prefix before its answer.
            Assert.Contains("> ladder(5,3)", lines);
            Assert.Contains(lines, l => l.StartsWith("Ladder ") && l.EndsWith(" added"));
            Assert.Contains("started: snow", lines);
            Assert.Contains("Unknown command: foo", lines);
            // One ball comes from the typed ball command, so this expects the level to have held
            // one ball before it.
            Assert.Equal(2, game.Get(() => level.Balls.Count));
            Assert.Contains(EffectState.Snow, game.Get(() => level.EffectStates));
            Assert.Equal(WeaponType.Lazer, game.PlayerOne.EquippedWeapon);

            game.Press(Keys.Tab);
            Assert.False(game.Get(() => Global.Console.Visible));
            // The console is closed first; afterwards F1 is expected to leave the current level
            // with a single ball.
            game.Press(Keys.F1);
            Assert.Single(game.Get(() => Global.Universe.CurrentLevel.Balls));
        }

        [Fact]
        public void SetByIdChangesTheObjectAndReportsAnUnknownId()
        {
            game.Do(() =>
            {
                Global.ScriptEngine.Exec("newlevel(Set)");
                Global.ScriptEngine.Exec("ladder(5,3)");
                var ladder = Global.Universe.CurrentLevel.Ladders.Single();
                Global.ScriptEngine.Exec("set " + ladder.ID + " stopy 400");
                Assert.Equal(400, ladder.StopY);
                // ID 1 is expected to match no object here. The set answers on the console with an
                // "error: " line, and the ladder keeps the 400 set above.
                Global.ScriptEngine.Exec("set 1 stopy 300");
                Assert.StartsWith("error: ", ConsoleLines().Last());
                Assert.Equal(400, ladder.StopY);
            });
        }

        [Fact]
        public void ABallSpawnerGivenOnlyItsPlaceSpawnsWithItsDefaults()
        {
            game.Do(() =>
            {
                Global.ScriptEngine.Exec("newlevel(Spawn)");
                Global.ScriptEngine.Exec("ballspawner(3,1)");
                var level = Global.Universe.CurrentLevel;
                // A single Update of a spawner given only its position must spawn a ball at once,
                // with size 4 moving at (2,0).
                level.Ballspawners.Single().Update();
                Assert.Equal(4, level.Balls.Single().Size);
                Assert.Equal(new Vector2(2, 0), level.Balls.Single().MovementVector);
            });
        }

        [Fact]
        public void TheParserAnswersSyntaxErrors()
        {
            game.Do(() =>
            {
                // The unclosed call returns null and writes two lines. The 4 is the index of the
                // opening parenthesis in "ball(3,1".
                Assert.Null(Global.ScriptEngine.Exec("ball(3,1"));
                Assert.Equal(new[] { "Syntax error at: 4 missing )", "Not valid command: ball(3,1" }, ConsoleLines().Skip(ConsoleLines().Count - 2));
                Assert.Null(Global.ScriptEngine.Exec("(3,1)"));
                // A call with no command name writes "Syntax error" and then one more line, so the
                // second-to-last line is checked.
                Assert.Equal("Syntax error", ConsoleLines()[ConsoleLines().Count - 2]);
                Global.ScriptEngine.Exec("-- a note");
                // Text after "--" is echoed with its leading space, which gives two spaces after
                // "Comment:".
                Assert.Equal("Comment:  a note", ConsoleLines().Last());
            });
        }
    }
}
