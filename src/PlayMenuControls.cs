/*
 * The controls page of the play menu. It lets the player switch automatic controller assignment on
 * or off, pick the device for the human and the doggy players, and open the key-customization
 * pages. Initialize builds three parallel arrays indexed by the same cursor and must run before
 * OnOpen or Update. Each input event writes settingsManager.settings, plays a bleep through the
 * root and rebuilds the row texts. Controller values are encoded as 0 unassigned, 1 keyboard, and
 * 2 or more a gamepad, where gamepad n is value n + 2.
 */
using System;
using NiOctopus;
using Toolbox;
using UnityEngine;
using UnityEngine.UI;

namespace Uurnog
{
    public class PlayMenuControls : PlayMenuBase
    {
        public enum ControllerSettingMode { AutoAssign, Player, Doggy }

        /// <summary>
        /// One settings row whose label is built from a captured prefix plus a coloured value part.
        /// </summary>
        [Serializable]
        public class ControllerSetting
        {
            public ControllerSettingMode controllerSettingMode;
            public Text text;
            public LocalizedText localizedText;
            [NonSerialized]
            public string prefix;
        }

		private GeneralInputManagerBase generalInputManager;
		private SettingsManager settingsManager;
		private PlayerInputManagerDefault playerInputManager;

        public ControllerSetting autoAssign;        
        public ControllerSetting humanInputDevice;        
        public ControllerSetting doggyInputDevice;       
        public Text humanKeyboardCustomization, doggyKeyboardCustomization, humanGamepadCustomization, doggyGamepadCustomization, back;
		public Color parenthesesColor;

        /// <summary>
        /// cursor indexes menuItems, controllerItems and disableIfAutoAssign together, so all three
        /// arrays must keep the same length and row order.
        /// </summary>
        Text[] menuItems;
        ControllerSetting[] controllerItems;
        bool[] disableIfAutoAssign;
        int cursor;
        bool assignmentChanged;

        public override void Initialize()
        {
            menuItems = new[] {
                autoAssign.text,
                humanInputDevice.text,
                doggyInputDevice.text,
                humanKeyboardCustomization,
                doggyKeyboardCustomization,
                humanGamepadCustomization,
                doggyGamepadCustomization,
                back};            

            // Only the first three rows carry a changeable value. The nulls mark plain navigation
            // rows and are skipped by every loop over this array.
            controllerItems = new ControllerSetting[] {
                autoAssign,
                humanInputDevice,
                doggyInputDevice,
                null,
                null,
                null,
                null,
                null};

            // Rows marked true are the two device pickers. They are greyed out and skipped by
            // up/down navigation while automatic assignment is on.
            disableIfAutoAssign = new bool[] {
                false,
                true,
                true,
                false,
                false,
                false,
                false,
                false
            };

			generalInputManager = Octopus.GetManager<GeneralInputManagerBase>();
			settingsManager = Octopus.GetManager<SettingsManager>();
			playerInputManager = Octopus.GetManager<PlayerInputManagerDefault>();

			for(int i = 0; i < controllerItems.Length; i++)
            {
                ControllerSetting cs = controllerItems[i];

                if( cs != null)
                {
                    // The prefix is captured once, before any refresh.
                    // RefreshControllerSettingTexts later overwrites localizedText.text with
                    // prefix plus value, so reading it again would stack the value text
                    // repeatedly.
                    cs.prefix = cs.localizedText.text;
                }
            }
        }

        public override void OnOpen()
        {
            RefreshIndicator();
            RefreshControllerSettingTexts();

            // OnClose removes this handler again. Keeping open and close paired stops the handler
            // being added more than once across repeated openings.
            playerInputManager.onControllersReassigned += RefreshControllerSettingTexts;
            gameObject.SetActive(true);
        }

        public override void OnClose()
        {
            playerInputManager.onControllersReassigned -= RefreshControllerSettingTexts;
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (playMenuRoot.IsInteractionBlocked())
            {
                return;
            }

            // Only the current row's setting is read here, and it is null for navigation rows,
            // which fall through to the navigation checks below.
            ControllerSetting c = controllerItems[cursor];

            if ((generalInputManager.PressedSubmit() || generalInputManager.PressedLeft() || generalInputManager.PressedRight()) && c == autoAssign)
            {
                // Submit, left and right all just flip the flag. The bleep direction reflects the
                // new state, and the early return stops the same press from also moving the
                // cursor.
                settingsManager.settings.autoAssignControllers = !settingsManager.settings.autoAssignControllers;
                RefreshIndicator();
                if (settingsManager.settings.autoAssignControllers)
                {
                    playMenuRoot.RightBleep();
                }
                else
                {
                    playMenuRoot.LeftBleep();
                }
                RefreshControllerSettingTexts();
				playMenuRoot.OnSettingsChanged();
				return;
			}

            if(c == humanInputDevice || c == doggyInputDevice)
            {
                // Submit or right steps forward by 1 and left steps back by 1. With no press,
                // delta stays 0 and the row falls through to the navigation handling.
                int delta = 0;
                if(generalInputManager.PressedSubmit() || generalInputManager.PressedRight())
                {
                    delta = 1;
                    playMenuRoot.RightBleep();
                }
                else if(generalInputManager.PressedLeft())
                {
                    delta = -1;
                    playMenuRoot.LeftBleep();
                }

                if(delta != 0)
                {
                    int value;

                    if(c.controllerSettingMode == ControllerSettingMode.Player)
                    {
                        value  = settingsManager.settings.humanController;
                    }
                    else
                    {
                        value = settingsManager.settings.doggyController;
                    }

                    // This test passes for 0 and 1, since value - 2 is negative, and for any
                    // gamepad still connected. The value is then wrapped over count + 2 slots.
                    // With 2 gamepads the slots are 0 to 3, so keyboard 1 plus 1 gives 2, the
                    // first gamepad. A stored gamepad beyond the connected count, such as 4 with 2
                    // pads, goes straight to 1.
                    if(value - 2 < playerInputManager.GetCompatibleJoystickCount())
                    {
                        value += delta;
                        value = MathTools.Repeat(value, playerInputManager.GetCompatibleJoystickCount() + 2);
                    }
                    else
                    {
                        value = 1;  // If the controller is not available, switching the controller causes it to default to the keyboard
                    }

                    if (c.controllerSettingMode == ControllerSettingMode.Player)
                    {
                        settingsManager.settings.humanController = value;
                    }
                    else
                    {
                        settingsManager.settings.doggyController = value;
                    }

                    RefreshControllerSettingTexts();
					playMenuRoot.OnSettingsChanged();
					return;
				}

            }

            // Only one branch runs per frame. Menu or cancel is checked before the back row, and
            // both reset the cursor so the page reopens on the first row.
            if (generalInputManager.PressedSubmit() && menuItems[cursor] == humanKeyboardCustomization)
            {
                playMenuRoot.ChangeMode(PlayMenuRoot.MenuMode.HumanKeyboard);
            }
            else if (generalInputManager.PressedSubmit() && menuItems[cursor] == doggyKeyboardCustomization)
            {
                playMenuRoot.ChangeMode(PlayMenuRoot.MenuMode.DoggyKeyboard);
            }
            else if (generalInputManager.PressedSubmit() && menuItems[cursor] == humanGamepadCustomization)
            {
                playMenuRoot.ChangeMode(PlayMenuRoot.MenuMode.HumanGamepad);
            }
            else if (generalInputManager.PressedSubmit() && menuItems[cursor] == doggyGamepadCustomization)
            {
                playMenuRoot.ChangeMode(PlayMenuRoot.MenuMode.DoggyGamepad);
            }
            else if (generalInputManager.PressedMenu() || generalInputManager.PressedCancel())
            {
                cursor = 0;
                playMenuRoot.ChangeMode(PlayMenuRoot.MenuMode.General);
            }
            else if (generalInputManager.PressedSubmit() && menuItems[cursor] == back)
            {
                cursor = 0;
                playMenuRoot.ChangeMode(PlayMenuRoot.MenuMode.General);
            }
            else if (generalInputManager.PressedUp())
            {
                // The do-while always moves at least one row, then keeps moving past rows disabled
                // under auto-assign. The loop ends because rows 0 and 3 to 7 are never disabled.
                do
                {
                    cursor = MathTools.Repeat(cursor - 1, menuItems.Length);
                } while (settingsManager.settings.autoAssignControllers && disableIfAutoAssign[cursor]);

                RefreshIndicator();
                playMenuRoot.VerticalBleep();
            }
            else if (generalInputManager.PressedDown())
            {
                do
                {
                    cursor = MathTools.Repeat(cursor + 1, menuItems.Length);
                } while (settingsManager.settings.autoAssignControllers && disableIfAutoAssign[cursor]);

                RefreshIndicator();
                playMenuRoot.VerticalBleep();
            }
        }

        void RefreshIndicator()
        {
            for (int i = 0; i < menuItems.Length; i++)
            {
                // The disabled colour takes priority over the selected colour, so a greyed row
                // never shows as highlighted.
                if(settingsManager.settings.autoAssignControllers && disableIfAutoAssign[i])
                {
                    menuItems[i].color = playMenuRoot.disabledColor;
                }
                else
                {
                    menuItems[i].color = cursor == i ? playMenuRoot.selectedColor : playMenuRoot.unselectedColor;
                }
            }
        }        


        void RefreshControllerSettingTexts()
        {
            for (int i = 0; i < controllerItems.Length; i++)
            {
                ControllerSetting cs = controllerItems[i];

                if (cs != null)
                {
                    // Each row is rebuilt from its prefix. The value part is rich text wrapped in
                    // parameterColor, with {localized:key} tokens for the words, and the string is
                    // handed to LocalizedText before Refresh is called.
                    string str = cs.prefix;

                    switch(cs.controllerSettingMode)
                    {
                        case ControllerSettingMode.AutoAssign:
                            str += "  <color=" + ColorTools.Color32ToString(playMenuRoot.parameterColor) + ">";
                            str += "{localized:";
                            // With auto-assign on, the appended part is two spaces and then a
                            // colour tag around {localized:In-Game Menu/Auto}.
                            str += settingsManager.settings.autoAssignControllers ? "In-Game Menu/Auto" : "In-Game Menu/Manual";
                            str += "}";
                            str += "</color>";
                            break;
                        case ControllerSettingMode.Player:
                        case ControllerSettingMode.Doggy:
                            // While auto-assign is on, the device rows show only their prefix,
                            // with no value.
                            if (!settingsManager.settings.autoAssignControllers)
                            {
                                str += "  <color=" + ColorTools.Color32ToString(playMenuRoot.parameterColor) + ">";
                                str += "{localized:";
                                int controller = cs.controllerSettingMode == ControllerSettingMode.Player ? settingsManager.settings.humanController : settingsManager.settings.doggyController;

                                if (controller == 0)
                                {
                                    str += "General/Unassigned";
                                }
                                if (controller == 1)
                                {
                                    str += "In-Game Menu/Keyboard";
                                }
                                if (controller >= 2)
                                {
                                    str += "In-Game Menu/Gamepad";
                                }

                                str += "} ";

								// A gamepad value is shown one-based in a differently coloured
								// pair of parentheses, so value 2 shows (1). A value whose gamepad
								// is not connected, where value - 2 is at least the count, shows
								// Unassigned inside the parentheses instead.
								if (controller >= 2)
								{
									str += "<color=" + ColorTools.Color32ToString(parenthesesColor) + ">(</color>";

									if (controller - 2 >= playerInputManager.GetCompatibleJoystickCount())
									{
										str += "{localized:General/Unassigned}";
									}
									else
									{
										str += (controller - 1);
									}

									str += "<color=" + ColorTools.Color32ToString(parenthesesColor) + ">)</color>";
								}

                                str += "</color>";
                            }
                            break;
                    }

                    cs.localizedText.text = str;
                    cs.localizedText.Refresh();
                }                
            }
        }
    }
}
