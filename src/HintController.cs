/*
 * Shows tutorial hints of three types (switcher, topAttacker and doubleTap) and records in
 * PlayerPrefs how the player responds to them. OnExecuteHintObject makes a hint current and plays
 * its visual only while that type's show counter is below its configured max. Jump inputs then
 * pass through OnPlayerInputJumpAction to OnSwipeJumpAction, which counts a success or a miss and
 * clears the hint. Game over, or the start of a fall while a hint is current, also counts a miss.
 * Once enough misses pile up, the show counter is zeroed and the visuals come back.
 */
using System;
using UnityEngine;

        public class HintController : Singleton<HintController>
        {
            Action<Enums.HintObject> playetInputJumpAction;
            Action<Platform> playetPlatformChange;
            Action<Enums.DeathType> gameOverAction;
            Action playerStartFall;
            Enums.PlatformDirection mPlatformDirection;
            [SerializeField] private HintObjecUI hintObjectUI;
	        private HintObject _currentHintObject;
            private int hintTopAttackerMax => SettingsManager.Instance.settings.hintTopAttackerMax;
            private int hintTopAttackerReset => SettingsManager.Instance.settings.hintTopAttackerReset;
            private int hintSwitcherMax => SettingsManager.Instance.settings.hintSwitcherMax;
            private int hintSwitcherReset => SettingsManager.Instance.settings.hintSwitcherReset;
            private int hintDoubleTapMax => SettingsManager.Instance.settings.hintDoubleTapMax;
            private int hintDoubleTapReset => SettingsManager.Instance.settings.hintDoubleTapReset;

            /// <summary>
            /// Each type keeps a pair of counters: Show limits how often the visual plays, and
            /// ShowReset counts misses since the last success. For the switcher, take
            /// hintSwitcherMax 3 and hintSwitcherReset 2. The visuals stop after three successful
            /// swipes. They return at the next switcher hint once two misses in a row have been
            /// counted.
            /// </summary>
            private int SwitcherShow
            {
                get { return PlayerPrefs.GetInt("switcherHintShow", 0); }
                set { PlayerPrefs.SetInt("switcherHintShow", value); PlayerPrefs.Save(); }
            }
            private int SwitcherShowReset
            {
                get { return PlayerPrefs.GetInt("switcherHintShowReset", 0); }
                set { PlayerPrefs.SetInt("switcherHintShowReset", value); PlayerPrefs.Save(); }
            }

            private int TopAttackerShow
            {
                get { return PlayerPrefs.GetInt("topAttackerHintShow", 0); }
                set { PlayerPrefs.SetInt("topAttackerHintShow", value); PlayerPrefs.Save(); }
            }
            private int TopAttackerShowReset
            {
                get { return PlayerPrefs.GetInt("topAttackerHintShowReset", 0); }
                set { PlayerPrefs.SetInt("topAttackerHintShowReset", value); PlayerPrefs.Save(); }
            }

            private int DoubleTapShow
            {
                get { return PlayerPrefs.GetInt("doubleTapHintShow", 0); }
                set { PlayerPrefs.SetInt("doubleTapHintShow", value); PlayerPrefs.Save(); }
            }
            private int DoubleTapShowReset
            {
                get { return PlayerPrefs.GetInt("doubleTapHintShowReset", 0); }
                set { PlayerPrefs.SetInt("doubleTapHintShowReset", value); PlayerPrefs.Save(); }
            }

        	/// <summary>
        	/// Setting a different hint, including null, stops the hint UI movement before the new
        	/// hint's visual is started.
        	/// </summary>
        	public HintObject CurrentHintObject
		    {
			    get { return _currentHintObject; }
			    set
			    {
				    if (_currentHintObject != value)
				    {
					    hintObjectUI.OnStopMove();
				    }
                    _currentHintObject = value;
			    }
		    }

		    /// <summary>
		    /// Holds the frame of the last OnExecuteHintObject call. A jump input reported in that
		    /// same frame is ignored, so it is not judged against the hint that just appeared.
		    /// </summary>
		    private int executerHintObjectFrame;
		    public HintObject PreviousHintObject; 
		    private Enums.PlatformDirection previousPlatformDirection;
		    /// <summary>
		    /// ignoreJumpCount is the number of jump inputs to skip while a doubleTap hint is
		    /// current. When set, forceCheckPreviousHint sends the next jump input to
		    /// PreviousHintObject instead of the current hint.
		    /// </summary>
		    private int ignoreJumpCount;
		    private bool forceCheckPreviousHint;

		    public void OnExecuteHintObject(HintObject hint)
		    {
			    executerHintObjectFrame = Time.frameCount;
			    if (hint.HintType == Enums.HintType.switcher)
			    {
				    if (SwitcherShowReset >= hintSwitcherReset)
				    {
					    SwitcherShow = 0;
				    }
				    CurrentHintObject = hint;
				    ExecuteSwitcherHint(hint.GetPlatformDirection(), (SwitcherShow < hintSwitcherMax));
				    ignoreJumpCount = 0;
			    }
			    else if (hint.HintType == Enums.HintType.topAttacker)
			    {
				    if (TopAttackerShowReset >= hintTopAttackerReset)
				    {
					    TopAttackerShow = 0;
				    }
				    CurrentHintObject = hint;
				    ExecuteAttackerHint(hint.GetPlatformDirection(), (TopAttackerShow < hintTopAttackerMax));
				    ignoreJumpCount = 0;
			    }
				else if (hint.HintType == Enums.HintType.doubleTap)
				{
					if (DoubleTapShowReset >= hintDoubleTapReset)
					{
						DoubleTapShow = 0;
					}
					// When a doubleTap hint arrives while another hint is still current, that hint
					// and its direction are saved. The next jump input is then still judged
					// against the saved hint, while the doubleTap hint stays current.
					if (CurrentHintObject != null)
					{
						PreviousHintObject = CurrentHintObject;
						previousPlatformDirection = mPlatformDirection;
						forceCheckPreviousHint = true;
					}
					CurrentHintObject = hint;
					ExecuteDoubleTapHint(hint.GetPlatformDirection(), (DoubleTapShow < hintDoubleTapMax));
					// The next two jump inputs are skipped while this doubleTap hint is current,
					// and an input used by the previous-hint check also uses up one of them.
					ignoreJumpCount = 2;
				}
            }

            void OnEnable()
            {
                // Each handler is stored in a field as it is subscribed, so OnDisable can remove
                // the same delegate instance.
                LevelController.onGameOverAction += gameOverAction = (Enums.DeathType type) => { ForceResetHint(); };
                PlayerController.onPlayerStartFall += playerStartFall = () =>
                {
                    if (CurrentHintObject != null)
                    {
                        ForceResetHint();
                    }
                };
                PlayerController.onCurrentPlatformChange += playetPlatformChange = (Platform platform) =>
                {
                    if(CurrentHintObject != null && PlayerController.Instance.GetNextPlatform() == CurrentHintObject.GetPlatform())
                    {}
                    else if (CurrentHintObject != null && platform != CurrentHintObject.GetPlatform())
                    {
                    }
                };
                PlayerInputController.onJumpAction += OnPlayerInputJumpAction;
            }

            void OnDisable()
            {
                LevelController.onGameOverAction -= gameOverAction;
                PlayerController.onPlayerStartFall -= playerStartFall;
                PlayerController.onCurrentPlatformChange -= playetPlatformChange;
                PlayerInputController.onJumpAction -= OnPlayerInputJumpAction;
            }

            /// <summary>
            /// Counts a miss for the current hint's type and clears the hint; the UI is stopped
            /// even when no hint is current.
            /// </summary>
            void ForceResetHint()
            {
                hintObjectUI.OnStopMove();
                if (CurrentHintObject != null)
                {
                    if (CurrentHintObject.HintType == Enums.HintType.switcher)
                    {
                        SwitcherShowReset++;
                    }
                    else if (CurrentHintObject.HintType == Enums.HintType.topAttacker)
                    {
                        TopAttackerShowReset++;
                    }
                    else if (CurrentHintObject.HintType == Enums.HintType.doubleTap)
                    {
                        DoubleTapShowReset ++;
                    }
                }
                CurrentHintObject = null;
            }

            void ExecuteSwitcherHint(Enums.PlatformDirection platformDirection, bool showVisual = true)
            {
                mPlatformDirection = platformDirection;
			    // Left moves the swipe hint from x 0 to 350, and Right moves it from 350 to 0,
			    // both at y 555. Any other direction shows nothing but still records show as true.
			    if (showVisual )
			    {
				    if (platformDirection == Enums.PlatformDirection.Left)
				    {
					    hintObjectUI.OnStartMove(new Vector3(0f, 555f, 0f), new Vector3(350f, 555f, 0f), 90f, "lbl_hint_swipe");
				    }
				    else if (platformDirection == Enums.PlatformDirection.Right)
				    {
					    hintObjectUI.OnStartMove(new Vector3(350f, 555f, 0f), new Vector3(0f, 555f, 0f), -90f, "lbl_hint_swipe");
				    }
			    }

                CurrentHintObject.show = showVisual;
            }
            void SwitcherExecute()
            {
                SwitcherShow++;
                SwitcherShowReset = 0;
            }

            private void ExecuteAttackerHint(Enums.PlatformDirection platformDirection, bool showVisual = true)
            {
                mPlatformDirection = platformDirection;
                if (showVisual )
                {
					hintObjectUI.OnStartMove(new Vector3(180f, 600f, 0f), new Vector3(180f, 150f, 0f), 0f, "lbl_hint_swipe");
                }

                CurrentHintObject.show = showVisual;
            }
            void TopAttackerExecute()
            {
                TopAttackerShow++;
                TopAttackerShowReset = 0;
            }

			private void ExecuteDoubleTapHint(Enums.PlatformDirection platformDirection, bool showVisual = true)
			{
				mPlatformDirection = platformDirection;
				if (showVisual )
				{
					hintObjectUI.OnStartDoubleTap("lbl_hint_doubleTap");
					// Unlike the other two types, doubleTap raises its Show counter when the
					// visual is shown rather than on success, so DoubleTapExecute only clears the
					// miss counter.
					DoubleTapShow ++;
				}

				CurrentHintObject.show = showVisual;
			}

			void DoubleTapExecute()
			{
				DoubleTapShowReset = 0;
			}

			private void OnPlayerInputJumpAction(Enums.HintObject hintObject)
			{
				// While the previous-hint check is pending, this input is judged against the saved
				// hint and direction instead of the current one, and it uses up one skip.
				if (forceCheckPreviousHint)
				{
					OnSwipeJumpAction(PreviousHintObject, hintObject, previousPlatformDirection);
					ignoreJumpCount --;
					return;
				}
				if (ignoreJumpCount > 0 && CurrentHintObject != null && CurrentHintObject.HintType == Enums.HintType.doubleTap)
				{
					ignoreJumpCount--;
					return;
				}
				if (executerHintObjectFrame == Time.frameCount)
				{
					return;
				}
				OnSwipeJumpAction(CurrentHintObject, hintObject, mPlatformDirection);

			}

			/// <summary>
			/// A null hint changes no counters. A switcher succeeds on a swipe against the platform
			/// direction: Right wants swipeLeft and Left wants swipeRight. A topAttacker succeeds
			/// on swipeDown with either Left or Right. A doubleTap succeeds on swipeUp, swipeLeft
			/// or swipeRight. Any other input counts a miss for that type.
			/// </summary>
			private void OnSwipeJumpAction(HintObject hintObjectToCheck, Enums.HintObject hintObject, Enums.PlatformDirection platformDirection)
			 
            {
				if (hintObjectToCheck != null)
				{
					if (hintObjectToCheck.HintType == Enums.HintType.switcher) //Свитч разворот прибегающей уровня
					{
						if (platformDirection == Enums.PlatformDirection.Right && hintObject == global::Enums.HintObject.swipeLeft)
						{
							ResetAction();
							SwitcherExecute();
						}
						else if (platformDirection == Enums.PlatformDirection.Left && hintObject == global::Enums.HintObject.swipeRight)
						{
							ResetAction();
							SwitcherExecute();
						}
						else
						{
							ResetAction();
							SwitcherShowReset++;
						}
					}
					else if (hintObjectToCheck.HintType == Enums.HintType.topAttacker)
					{
						if (platformDirection == Enums.PlatformDirection.Right && hintObject == global::Enums.HintObject.swipeDown)
						{
							ResetAction();
							TopAttackerExecute();
						}
						else if (platformDirection == Enums.PlatformDirection.Left && hintObject == global::Enums.HintObject.swipeDown)
						{
							ResetAction();
							TopAttackerExecute();
						}
						else
						{
							ResetAction();
							TopAttackerShowReset++;
						}
					}
					else if (hintObjectToCheck.HintType == Enums.HintType.doubleTap)
					{
						if (hintObject == global::Enums.HintObject.swipeUp
							|| hintObject == global::Enums.HintObject.swipeLeft
							|| hintObject == global::Enums.HintObject.swipeRight)
						{
							// A doubleTap swipe counts as a success only once canDoubleJump is
							// false; while it is still true nothing changes and the hint stays
							// current.
							if (!PlayerController.Instance.canDoubleJump)
							{
								if (!forceCheckPreviousHint)
								{
									ResetAction();
								}
								DoubleTapExecute();
							}
						}
						else
						{
							ResetAction();
							DoubleTapShowReset++;
						}
					}
					else
					{
						ResetAction();
					}
				}
				// The flag is cleared after every check, hit or miss, so only one input is judged
				// against the previous hint.
				if (forceCheckPreviousHint)
				{
					forceCheckPreviousHint = false;
				}
            }

            void ResetAction()
            {
                // checking the previous hint leaves the hint that came after it
                if (!forceCheckPreviousHint)
                {
                    hintObjectUI.OnStopMove();
                    CurrentHintObject = null;
                }
            }
	}
