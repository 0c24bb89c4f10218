/*
 * Runs the join screen where up to four gamepads opt in before play. Each update reads all four
 * pads and compares them with the states saved at the end of the previous update, so a button acts
 * only on the frame it goes down. Joining, leaving, starting, signing in and returning to the menu
 * all change shared Game1.PlayerN state or call into game. A countdown started by the sign-in
 * request refreshes every avatar model when it expires, and a pulsing alpha drives the prompts
 * drawn by customDraw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
	///<summary> Game starts here!!! Sets up players, etc </summary>
	class GameState_PreGame : GameState
	{
		/// <summary>
		/// Single shared instance, built on the first GetInstance call; it keeps the game passed
		/// then, and later arguments are ignored.
		/// </summary>
		private static GameState_PreGame instance;
		public static GameState_PreGame GetInstance(Game1 game)
		{
			if (instance == null) instance = new GameState_PreGame(game);
			return instance;
		}
		
		/// <summary>
		/// Current and previous pad states per slot; the previous ones start at default values
		/// where no button reads Pressed, so a button held when the screen opens triggers on the
		/// first update.
		/// </summary>
		private GamePadState gps1, pgps1;
		private GamePadState gps2, pgps2;
		private GamePadState gps3, pgps3;
		private GamePadState gps4, pgps4;

		/// <summary>
		/// Milliseconds left before every player's avatar model is refreshed after a sign-in
		/// request; zero means no refresh is pending.
		/// </summary>
		public float pTimer = 0.0f;

		Texture2D bg, pressA, pressStart, unknownAvatar;

		/// <summary>
		/// Alpha for the join prompts, pulsing between 128 and 255 in steps of 4 per update; the
		/// flag holds the current direction.
		/// </summary>
		int pressStartAlpha = 255;
		bool pressStartFadingOut = true;
		/// <summary>
		/// Private so instances come only from GetInstance; the base constructor loads the
		/// textures.
		/// </summary>
		private GameState_PreGame(Game1 game)
			: base(game) { }

		/// <summary>
		/// Called from the base constructor, so these textures load once, when the single instance
		/// is created.
		/// </summary>
		public override void customLoadContent()
		{
			bg = game.Content.Load<Texture2D>("Menus/PreGame_BG");
			pressA = game.Content.Load<Texture2D>("Menus/PreGame_PressA");
			pressStart = game.Content.Load<Texture2D>("Menus/PreGame_PressStart");
			unknownAvatar = game.Content.Load<Texture2D>("Menus/PreGame_UnknownAvatar");
		}

		/// <summary>
		/// Returns at once while the system guide is visible, so the timer, pads, saved previous
		/// states and fade all hold still until it closes.
		/// </summary>
		public override void customUpdate(GameTime gameTime)
		{
			//If the Guide is open, don't do jack.
			if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
				return;

			// Counts down by the frame's elapsed milliseconds; with 16 ms updates, 500 reaches
			// zero or below on the 32nd update, and clamping to 0 makes the refresh run once per
			// request.
			if (pTimer > 0)
			{
				pTimer -= gameTime.ElapsedGameTime.Milliseconds;
				if (pTimer <= 0)
				{
					pTimer = 0;
					Game1.Player1.RefreshAvatarModel();
					Game1.Player2.RefreshAvatarModel();
					Game1.Player3.RefreshAvatarModel();
					Game1.Player4.RefreshAvatarModel();
				}
			}

			gps1 = GamePad.GetState(PlayerIndex.One);
			gps2 = GamePad.GetState(PlayerIndex.Two);
			gps3 = GamePad.GetState(PlayerIndex.Three);
			gps4 = GamePad.GetState(PlayerIndex.Four);

			#region Player1
			// An unjoined slot has its name forced to the placeholder every update; Start joins
			// it, and B on any unjoined pad leaves for the main menu.
			if (!Game1.Player1.InGame)
			{
				Game1.Player1.PlayerName = "---";
				if (gps1.Buttons.Start == ButtonState.Pressed && pgps1.Buttons.Start != ButtonState.Pressed)
				{
					game.playSound("menuOK");
					Game1.Player1.InGame = true;
					Game1.Player1.RefreshAvatarModel();
				}
				if (gps1.Buttons.B == ButtonState.Pressed && pgps1.Buttons.B != ButtonState.Pressed)
					game.ChangeGameState(GameState_Menu.GetInstance(game));
			}
			else
			{
				// Once joined, Start from any joined pad begins the game, X blanks all four names
				// and opens the sign-in guide with four panes, not limited to online profiles, and
				// B leaves the slot.
				if (gps1.Buttons.Start == ButtonState.Pressed && pgps1.Buttons.Start != ButtonState.Pressed)
					game.StartANewGame();
				if (gps1.Buttons.X == ButtonState.Pressed && pgps1.Buttons.X != ButtonState.Pressed)
				{
					// Because the countdown only advances while the guide is hidden, the avatar
					// refresh lands after the guide has closed.
					pTimer = 500;
					Game1.Player1.PlayerName = "---";
					Game1.Player2.PlayerName = "---";
					Game1.Player3.PlayerName = "---";
					Game1.Player4.PlayerName = "---";
					Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(4, false);
				}
				if (gps1.Buttons.B == ButtonState.Pressed && pgps1.Buttons.B != ButtonState.Pressed)
				{
					game.playSound("menuBACK");
					Game1.Player1.InGame = false;
				}
			}
			#endregion

			#region Player2
			// Slots 2 to 4 repeat slot 1's handling with their own pad and player.
			if (!Game1.Player2.InGame)
			{
				Game1.Player2.PlayerName = "---";
				if (gps2.Buttons.Start == ButtonState.Pressed && pgps2.Buttons.Start != ButtonState.Pressed)
				{
					game.playSound("menuOK");
					Game1.Player2.InGame = true;
					Game1.Player2.RefreshAvatarModel();
				}
				if (gps2.Buttons.B == ButtonState.Pressed && pgps2.Buttons.B != ButtonState.Pressed)
					game.ChangeGameState(GameState_Menu.GetInstance(game));
			}
			else
			{
				if (gps2.Buttons.Start == ButtonState.Pressed && pgps2.Buttons.Start != ButtonState.Pressed)
					game.StartANewGame();
				if (gps2.Buttons.X == ButtonState.Pressed && pgps2.Buttons.X != ButtonState.Pressed)
				{
					pTimer = 500;
					Game1.Player1.PlayerName = "---";
					Game1.Player2.PlayerName = "---";
					Game1.Player3.PlayerName = "---";
					Game1.Player4.PlayerName = "---";
					Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(4, false);
				}
				if (gps2.Buttons.B == ButtonState.Pressed && pgps2.Buttons.B != ButtonState.Pressed)
				{
					game.playSound("menuBACK");
					Game1.Player2.InGame = false;
				}
			}
			#endregion

			#region Player3
			if (!Game1.Player3.InGame)
			{
				Game1.Player3.PlayerName = "---";
				if (gps3.Buttons.Start == ButtonState.Pressed && pgps3.Buttons.Start != ButtonState.Pressed)
				{
					game.playSound("menuOK");
					Game1.Player3.InGame = true;
					Game1.Player3.RefreshAvatarModel();
				}
				if (gps3.Buttons.B == ButtonState.Pressed && pgps3.Buttons.B != ButtonState.Pressed)
					game.ChangeGameState(GameState_Menu.GetInstance(game));
			}
			else
			{
				if (gps3.Buttons.Start == ButtonState.Pressed && pgps3.Buttons.Start != ButtonState.Pressed)
					game.StartANewGame();
				if (gps3.Buttons.X == ButtonState.Pressed && pgps3.Buttons.X != ButtonState.Pressed)
				{
					pTimer = 500;
					Game1.Player1.PlayerName = "---";
					Game1.Player2.PlayerName = "---";
					Game1.Player3.PlayerName = "---";
					Game1.Player4.PlayerName = "---";
					Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(4, false);
				}
				if (gps3.Buttons.B == ButtonState.Pressed && pgps3.Buttons.B != ButtonState.Pressed)
				{
					game.playSound("menuBACK");
					Game1.Player3.InGame = false;
				}
			}
			#endregion

			#region Player4
			if (!Game1.Player4.InGame)
			{
				Game1.Player4.PlayerName = "---";
				if (gps4.Buttons.Start == ButtonState.Pressed && pgps4.Buttons.Start != ButtonState.Pressed)
				{
					game.playSound("menuOK");
					Game1.Player4.InGame = true;
					Game1.Player4.RefreshAvatarModel();
				}
				if (gps4.Buttons.B == ButtonState.Pressed && pgps4.Buttons.B != ButtonState.Pressed)
					game.ChangeGameState(GameState_Menu.GetInstance(game));
			}
			else
			{
				if (gps4.Buttons.Start == ButtonState.Pressed && pgps4.Buttons.Start != ButtonState.Pressed)
					game.StartANewGame();
				if (gps4.Buttons.X == ButtonState.Pressed && pgps4.Buttons.X != ButtonState.Pressed)
				{
					pTimer = 500;
					Game1.Player1.PlayerName = "---";
					Game1.Player2.PlayerName = "---";
					Game1.Player3.PlayerName = "---";
					Game1.Player4.PlayerName = "---";
					Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(4, false);
				}
				if (gps4.Buttons.B == ButtonState.Pressed && pgps4.Buttons.B != ButtonState.Pressed)
				{
					game.playSound("menuBACK");
					Game1.Player4.InGame = false;
				}
			}
			#endregion

			// Saved after all four slots are handled so the next update can detect newly pressed
			// buttons.
			pgps1 = gps1;
			pgps2 = gps2;
			pgps3 = gps3;
			pgps4 = gps4;

			// From 255, 32 steps of 4 reach 127, clamped to 128; 32 steps back up reach 256,
			// clamped to 255, so one full pulse takes 64 updates.
			if (pressStartFadingOut)
			{
				pressStartAlpha -= 4;
				if (pressStartAlpha <= 128)
				{
					pressStartAlpha = 128;
					pressStartFadingOut = false;
				}
			}
			else
			{
				pressStartAlpha += 4;
				if (pressStartAlpha >= 255)
				{
					pressStartAlpha = 255;
					pressStartFadingOut = true;
				}
			}
		}

		/// <summary>
		/// Draws the background first, then for each slot either the pulsing join prompt or a
		/// framed avatar with the name, and last the start prompt overlay.
		/// </summary>
		public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
		{
			spriteBatch.Draw(bg, Vector2.Zero, Color.White);

	#region Player1
			if (!Game1.Player1.InGame)
			{
				// The pulse is applied as a white tint carrying the alpha byte; the cast keeps the
				// value because it stays within 128 to 255.
				spriteBatch.Draw(pressA, new Vector2(203, 153), new Color(Color.White, (byte)pressStartAlpha));
			}
			else //BITMAP IMAGES USE TOP-LEFT ORIGIN
			{
				// A black 70 by 70 square drawn with game.Empty frames the avatar, which sits 3
				// pixels in from its corner; unknownAvatar is drawn instead when AvatarPic is
				// null.
				spriteBatch.Draw(game.Empty, new Rectangle(341, 188, 70, 70), Color.Black);
				if (Game1.Player1.AvatarPic == null)
					spriteBatch.Draw(unknownAvatar, new Vector2(344, 191), Color.White);
				else
					spriteBatch.Draw(Game1.Player1.AvatarPic, new Vector2(344, 191), Color.White);
				// The name is drawn in black, then in white 2 pixels right and down, leaving a
				// dark edge along its upper left.
				game.DrawStringCentered(Game1.Player1.PlayerName, new Vector2(372, 152), Color.Black);
				game.DrawStringCentered(Game1.Player1.PlayerName, new Vector2(372+2, 152+2), Color.White);
			}
	#endregion

	#region Player2
			if (!Game1.Player2.InGame)
			{
				spriteBatch.Draw(pressA, new Vector2(738, 153), new Color(Color.White, (byte)pressStartAlpha));
			}
			else //BITMAP IMAGES USE TOP-LEFT ORIGIN
			{
				spriteBatch.Draw(game.Empty, new Rectangle(879, 188, 70, 70), Color.Black);
				if (Game1.Player2.AvatarPic == null)
					spriteBatch.Draw(unknownAvatar, new Vector2(882, 191), Color.White);
				else
					spriteBatch.Draw(Game1.Player2.AvatarPic, new Vector2(882, 191), Color.White);
				game.DrawStringCentered(Game1.Player2.PlayerName, new Vector2(911, 152), Color.Black);
				game.DrawStringCentered(Game1.Player2.PlayerName, new Vector2(911+2, 152+2), Color.White);
			}
	#endregion
	
	#region Player3
			if (!Game1.Player3.InGame)
			{
				spriteBatch.Draw(pressA, new Vector2(203, 465), new Color(Color.White, (byte)pressStartAlpha));
			}
			else //BITMAP IMAGES USE TOP-LEFT ORIGIN
			{
				spriteBatch.Draw(game.Empty, new Rectangle(341, 513, 70, 70), Color.Black);
				if (Game1.Player3.AvatarPic == null)
					spriteBatch.Draw(unknownAvatar, new Vector2(344, 516), Color.White);
				else
					spriteBatch.Draw(Game1.Player3.AvatarPic, new Vector2(344, 516), Color.White);
				game.DrawStringCentered(Game1.Player3.PlayerName, new Vector2(372, 475), Color.Black);
				game.DrawStringCentered(Game1.Player3.PlayerName, new Vector2(372 + 2, 475 + 2), Color.White);
			}
	#endregion

	#region Player4
			if (!Game1.Player4.InGame)
			{
				spriteBatch.Draw(pressA, new Vector2(738, 465), new Color(Color.White, (byte)pressStartAlpha));
			}
			else //BITMAP IMAGES USE TOP-LEFT ORIGIN
			{
				spriteBatch.Draw(game.Empty, new Rectangle(881, 513, 70, 70), Color.Black);
				if (Game1.Player4.AvatarPic == null)
					spriteBatch.Draw(unknownAvatar, new Vector2(884, 516), Color.White);
				else
					spriteBatch.Draw(Game1.Player4.AvatarPic, new Vector2(884, 516), Color.White);
				game.DrawStringCentered(Game1.Player4.PlayerName, new Vector2(911, 475), Color.Black);
				game.DrawStringCentered(Game1.Player4.PlayerName, new Vector2(911 + 2, 475 + 2), Color.White);
			}
	#endregion


			// The start prompt is a full-screen overlay at the origin, shown only when
			// ActivePlayers returns more than zero.
			if (game.ActivePlayers() > 0)
				spriteBatch.Draw(pressStart, Vector2.Zero, Color.White);
		}
	}
}
