/*
 * Acts as a single process-wide hub where game components publish and subscribe to game-flow
 * notifications such as start, pause, continue, reset, answer, result and game over. Subscribers
 * attach to the public delegate fields, and publishers raise them through the matching On methods.
 * No state is kept here apart from those delegates, and the code does not enforce any order
 * between the notifications.
 */
using TalmeRen.Entity.Game;
using System;

namespace TalmeRen.Game.BAL
{
    public class GameEventCenter
    {
        /// <summary>
        /// Created lazily on the first read of Instance; because the constructor is private, this
        /// field is the only way to reach an instance.
        /// </summary>
        private static GameEventCenter _instance;

        private GameEventCenter() { }

        public static GameEventCenter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameEventCenter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// These are plain public delegate fields, not events, so subscribers must combine with +=
        /// because = replaces every earlier handler, and any holder can also invoke them directly.
        /// </summary>
        public Action StartGame;

        public Action StartGameAnimationComplete;

        public Action PauseGame;

        public Action ContinueGame;

        public Action ResetGame;

        public Action ShowAnswer;

        public Action ShowResult;

        public Action GameOver;

        public Action<object> AnsweringQuestions;

        public Action<GameContentChangedEventArgs> TitleChanged;

        public Action NextQuestion;

        public Action AnswerQuestion;

        /// <summary>
        /// Each On method raises its delegate through ?.Invoke, so the call is a no-op when nothing
        /// is subscribed; combined handlers run synchronously, in the order they were added, on the
        /// caller's thread.
        /// </summary>
        internal void OnTitleChanged(GameContentChangedEventArgs args)
        {
            TitleChanged?.Invoke(args);
        }

        internal void OnStartGame()
        {
            StartGame?.Invoke();
        }

        /// <summary>
        /// Unlike most raisers this one is public, as are OnShowResult and OnAnsweringQuestions, so
        /// code outside this assembly can raise it.
        /// </summary>
        public void OnStartGameAnimationComplete()
        {
            StartGameAnimationComplete?.Invoke();
        }

        internal void OnPauseGame()
        {
            PauseGame?.Invoke();
        }

        internal void OnContinueGame()
        {
            ContinueGame?.Invoke();
        }

        internal void OnResetGame()
        {
            ResetGame?.Invoke();
        }

        internal void OnGameOver()
        {
            GameOver?.Invoke();
        }

        internal void OnShowAnswer()
        {
            ShowAnswer?.Invoke();
        }

        public void OnShowResult()
        {
            ShowResult?.Invoke();
        }
        /// <summary>
        /// The argument is passed on untyped, so each handler has to cast it to whatever the
        /// publisher sent.
        /// </summary>
        public void OnAnsweringQuestions(object args)
        {
            AnsweringQuestions?.Invoke(args);
        }

        internal void OnNextQuestion()
        {
            NextQuestion?.Invoke();
        }

        internal void OnAnswerQuestion()
        {
            AnswerQuestion?.Invoke();
        }
    }
}
