/*
 * Shows a story screen: a background with text typed out one glyph at a time in a 22-column grid
 * of 40-pixel cells, plus objects that slide toward a destination. Update advances the visible
 * letter count and moves the objects; Render redraws every letter from the start up to that count.
 * A shoot press runs the optional action and then changes to the optional next state, whether or
 * not typing has finished.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Parkza.Model;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System;

namespace Parkza.States
{
  class FlickscreenState: IState
  {
    const int FONT_WIDTH = 40;
    public Texture2D texture { get; set; }
    string rawText;
    int currentLetter;
    int totalStringLength;
    int charsInLine;
    /// <summary>
    /// Shared by all instances and created by the first constructor call.
    /// </summary>
    static Services.FakeLanguageFont fakeLanguageFont;
    List<FlickScreenMovingObject> movingObjects;

    List<string> lines = new List<string>();
    public List<FlickScreenMovingObject> MovingObjects
    {
      get
      {
        return movingObjects;
      }
    }

    InputManager inputManager;
    RenderSystem renderSystem;

    Metronome tick = new Metronome(7);

    public FlickscreenState(string texture, string text)
    {
      rawText = text;
      movingObjects = new List<FlickScreenMovingObject>();
      if (fakeLanguageFont == null)
      {
        fakeLanguageFont = new Services.FakeLanguageFont();
      }
      // Index of the last character, which the typing counter is clamped to. Update reads rawText
      // at that counter, so the text must be non-empty.
      totalStringLength = text.Length - 1;
      CalculateLines(text);
      this.texture = Global.Content.GetTexture(texture);
      inputManager = new InputManager();
      inputManager.RegisterAction(inputManager.SHOOT, Keys.Space, new[] { Buttons.A });
      renderSystem = RenderSystem.GetRenderSystem();
    }

    private void CalculateLines(string text)
    {
      charsInLine = 22;
      int charOnLine = 0;//current numbers of characters on a line
      int currentLine = 0;//current line
      string currentCharacterString = string.Empty;
      // Cuts the text into consecutive chunks of charsInLine characters; 50 characters give lines
      // of 22, 22 and 6. A trailing chunk that is only whitespace is not added.
      while (charOnLine + currentLine * charsInLine < text.Length)
      {
        currentCharacterString += text[charOnLine + currentLine * charsInLine];
        charOnLine++;
        if (charOnLine >= charsInLine)
        {
          lines.Add(currentCharacterString);
          charOnLine = 0;
          currentLine++;
          currentCharacterString = string.Empty;
        }
      }
      if (currentCharacterString != null && currentCharacterString.Trim().Length != 0)
      {
        lines.Add(currentCharacterString);
      }

    }

    internal IState nextState { get; set; }
    public Action action { get; set; }
    public FlickscreenState(string texture, string text, IState next):this(texture, text)
    {
      nextState = next;
    }

    public FlickscreenState(string texture, string text, Action next)
      : this(texture, text)
    {
      action = next;
    }

    public void HandleInput(KeyboardState ks, MouseState m)
    {
      inputManager.Update(ks, m);
      // Only pads of in-game players are polled, and the action runs before the state change.
      if (inputManager.Poll(inputManager.SHOOT, Global.GetInGamePlayerIndexes()))
      {
        if (action != null) action();
        if (nextState != null)
        Global.StateMachine.ChangeState(nextState);
      }
    }

    public void Update()
    {
      foreach (var item in movingObjects)
      {
        // Objects move only while flagged right and still left of the destination's X, with Speed
        // scaling each step.
        if (item.right && item.Position.X < item.Destination.X)
        {
          item.Position += Utility.Multiply(Utility.GetDirectionVector(item.Destination, item.Position), item.Speed);
        }
      }
      // Whitespace advances without waiting for the metronome, and the select sound plays only
      // before the last letter is reached.
      if (tick.Tick() || rawText[currentLetter].ToString().Trim() == string.Empty)
      {
        if (currentLetter < totalStringLength)
        {
          Game1.SoundSystem.PlaySound("sounds\\select", 0.1f);
        }
        currentLetter++;
      }
      if (currentLetter > totalStringLength)
      {
        currentLetter = totalStringLength;
      }
    }

    public void Render(SpriteBatch sb)
    {
      renderSystem.SpriteBatch = sb;
      renderSystem.Draw(texture, Point.Zero);

      int currentLetterNumber = 0;
      int currentLine = 0;
      // Walks the same grid CalculateLines built: letter i goes to line i / 22, column i % 22, at
      // (200 + 40 × column, 610 + 40 × line).
      for (int i = 0; i <= this.currentLetter; i++)
      {
        renderSystem.Draw(fakeLanguageFont.Get(lines[currentLine][currentLetterNumber].ToString()), Utility.ToRectangle(
          new Point(200 + FONT_WIDTH * currentLetterNumber,
            610 + FONT_WIDTH * currentLine), FONT_WIDTH, FONT_WIDTH), Color.White);
        currentLetterNumber ++;
        if (currentLetterNumber >= charsInLine)
        {
          currentLetterNumber = 0;
          currentLine++;
        }
      }
      foreach (var item in movingObjects)
      {
        
        // A finished object stays visible only when hideWhenFinished is false.
        if ((item.right && item.Position.X < item.Destination.X) || !item.hideWhenFinished )
        {
          renderSystem.Draw(item.Texture, Utility.ToRectangle(item.Position, item.Width, item.Height), Color.White);
        }
      }
    }

    public void Init()
    {
    }
  }

  /// <summary>
  /// Settings for one sliding picture: position, target, step speed, size, and flags that control
  /// its movement and whether it is still drawn once it stops.
  /// </summary>
  class FlickScreenMovingObject
  {
    public Vector2 Position;
    public Vector2 Destination;
    public float Speed = 1;
    public bool right = true;
    public bool hideWhenFinished = true;
    public Texture2D Texture;
    public int Width;
    public int Height;
  }
}
