/*
 * Builds and edits a classification game in which question cards act as categories and answer
 * cards are the items sorted under them. GetGameDataByConfig creates game data with one player,
 * and GetLstSWElement turns the config's titles into question elements and their answers into
 * answer elements. Both are placed with GetTitlePosition and GetAnswerPosition. EditGame copies
 * the current elements into an edit model and shows the edit dialog. It then compares the result
 * with a snapshot taken before the dialog, updates existing elements in place, creates additions
 * through GetAddLstSWElement, removes dropped items and positions only the new ones.
 */
#region Using
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Enumerates;
using TalmeRen.Game.Common;
using TalmeRen.Game.Controls;
using TalmeRen.Game.Entitys;
using TalmeRen.Game.UI;
using TalmeRen.Game.UserControls;
using TalmeRen.Game.UserControls.Answers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TalmeRen.Entity.Elements;
using TalmeRen.Utilities;
using System.IO;
#endregion

namespace TalmeRen.Game.BAL.Helper
{
	/// <summary>
	/// Classification-game helper; every element it creates belongs to the game data's first
	/// player.
	/// </summary>
	public class ClassifyHelper : GameHelper
	{
		#region 公共方法

		/// <summary>
		/// The preparation screen shows only the fixed logo.
		/// </summary>
		public override void CreatePrepareLayout(SWGameData gameData, GameCanvas canvas)
		{
			LayoutFactory.Instance.ShowFixLogo(canvas, gameData);
		}

		public override void CreateTeachingLayout(SWGameData gameData, GameCanvas canvas)
		{
			LayoutFactory.Instance.ShowFixLogo(canvas, gameData);
            // Adds a reset control at the canvas's right edge, centred vertically; for example a
            // 1000x600 canvas and a 60x60 control give left 926 and top 270.
            var reset = new UCReset() { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            double left = canvas.ActualWidth - reset.Width - 14;
            double top = (canvas.ActualHeight - reset.Height) / 2;
            reset.Margin = new Thickness(left, top, 0, 0);
            canvas.Children.Add(reset);
		}

		public override SWGameData GetGameDataByConfig(SWGameConfig config)
		{
			// Expects a SWClassifyConfig; with any other config the cast yields null and the next
			// line fails.
			var newConfig = config as SWClassifyConfig;
			var gameData = new SWClassifyGameData();
			gameData.StrGameConfigId = newConfig.StrTemplateId;
			gameData.Type = SWGameType.趣味分类;
			// Exactly one player with a fresh id; CreateQuestion and CreateAnswer read
			// LstPlayer[0] from this list.
			gameData.LstPlayer = new List<SWGamePlayer> { new SWGamePlayer { PlayerId = Guid.NewGuid() } };
			gameData.FixImg = newConfig.FixImg;
			gameData.ConnectionLine = newConfig.ConnectionLine;
			gameData.StrBgmPath = config.StrBgmPath;
			gameData.StrRightMusicPath = config.StrRightMusicPath;
			gameData.StrWrongMusicPath = config.StrWrongMusicPath;
			gameData.StrGameConfigPath = config.StrConfigPath;

			return gameData;
		}

		public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
		{
			var config = _config as SWClassifyConfig;
			var gameData = _gameData as SWClassifyGameData;
			// Both casts must succeed, since positions and element styles come from the
			// classify-specific types.
			if (config == null || gameData == null)
			{
				throw new Exception("初始化趣味分类游戏时，数据转换错误");
			}
			var lstItems = new List<SWGameItemBase>();
            var lstTitleItems = new List<SWClassifyQuestion>();
			// Titles with empty content are skipped, so positions are requested only for the
			// titles actually shown.
			var intCount = config.LstTitles.Count(p => !string.IsNullOrEmpty(p.StrTitleContent));
            var lstTitlePosition = GetTitlePosition(config, intCount, pageSize);
            // i counts only shown titles, keeping lstTitlePosition and lstTitleItems aligned while
            // x walks every config title.
            int i = 0;
			for (int x = 0; x < config.LstTitles.Count; x++)
			{
                if (!string.IsNullOrEmpty(config.LstTitles[x].StrTitleContent))
                {
                    var item = CreateQuestion(config, gameData, config.LstTitles[x].StrTitleContent, lstTitlePosition[i], config.LstTitles[x].StrTitleBackground);
                    lstItems.Add(item);
                    lstTitleItems.Add(item);
                    i++;
                }
			}
			int j = 0;
            i = 0;
			// Positions are requested for the answers of every title, including skipped ones, so
			// some positions may go unused; because the list is shuffled, the used ones are a
			// random subset.
			var lstAnswerPosition = GetAnswerPosition(config, config.LstTitles.Sum(p => p.LstAnswers.Count), pageSize);
			for (int ind = 0; ind < config.LstTitles.Count; ind++)
			{
                // Applies the same filter as the first loop, so i again points to the matching
                // question element in lstTitleItems.
                if (!string.IsNullOrEmpty(config.LstTitles[ind].StrTitleContent))
                {
                    foreach (var answer in config.LstTitles[ind].LstAnswers)
                    {
                        var item = CreateAnswer(config, gameData, answer, lstTitleItems[i].ID, lstAnswerPosition[j]);
                        // Records each answer's id and text on its question; EditGame and the diff
                        // there rely on these keys.
                        lstTitleItems[i].DicAnswer.Add(item.ID, item.StrContent);
                        lstItems.Add(item);
                        j++;
                    }
                    i++;
                }
			}

			return lstItems;
		}

		#endregion

		#region 抽象方法

		/// <summary>
		/// 拷贝游戏，游戏编辑
		/// </summary>
		/// <param name="_config"></param>
		/// <param name="pageSize"></param>
		/// <returns></returns>
		protected override List<SWGameItemBase> GetAddLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize, SWGameEdit ed)
		{
			// The edit model supplies the content, and every element is created at (0,0);
			// SetNewDIPosition later assigns real positions.
			var edit = ed as SWClassifyEdit;
			var config = _config as SWClassifyConfig;
			var gameData = _gameData as SWClassifyGameData;

			if (config == null || gameData == null)
			{
				throw new Exception("初始化趣味分类游戏时，数据转换错误");
			}
			var lstItems = new List<SWGameItemBase>();
			var lstTitleItems = new List<SWClassifyQuestion>();
			int i = 0;
			for (int x = 0; x < edit.LstData.Count; x++)
			{
				if (!string.IsNullOrEmpty(edit.LstData[x].StrContent))
				{
					// The background is taken from config.LstTitles at the same index x as the
					// edit entry, so the config needs at least as many titles as edit entries.
					var item = CreateQuestion(config, gameData, edit.LstData[x].StrContent, new Vector(0, 0), config.LstTitles[x].StrTitleBackground);
					lstItems.Add(item);
					lstTitleItems.Add(item);
					i++;
				}
			}

			int j = 0;
			i = 0;
			for (int ind = 0; ind < edit.LstData.Count; ind++)
			{
				if (!string.IsNullOrEmpty(edit.LstData[ind].StrContent))
				{
					foreach (var answer in edit.LstData[ind].DicAnswers)
					{
						// New questions get new answer elements whose ids are added to that
						// question's DicAnswer.
						var item = CreateAnswer(config, gameData, answer.Value, lstTitleItems[i].ID, new Vector(0, 0));
						lstTitleItems[i].DicAnswer.Add(item.ID, item.StrContent);
						lstItems.Add(item);
						j++;
					}
					i++;
				}
			}

			// Answers added to questions that already exist keep the id and QuestionId chosen in
			// the dialog, so they match the keys already in that question's edited DicAnswer.
			foreach (var item in edit.LstAddAnswer)
			{
				var answer = SWElementFactory.Create(SWElementType.趣味分类选项) as SWClassifyAnswer;
				answer.ID = item.Id;
				answer.StrBackgroundKey = Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(config.Type), config.StrTemplateId, config.AnswerInfo.StrImagePath);
				answer.StrActionGif = Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(config.Type), config.StrTemplateId, config.AnswerInfo.StrActionImagePath);
				answer.StrNormalGif = Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(config.Type), config.StrTemplateId, config.AnswerInfo.StrNormalImagePath);
				answer.DblWidth = config.AnswerInfo.DblWidth;
				answer.DblHeight = config.AnswerInfo.DblHeight;
				answer.BelongPlayerId = gameData.LstPlayer[0].PlayerId;
				answer.StrContent = item.StrContent;
				answer.TextHorizontal = config.AnswerInfo.ContentHorizontal;
				answer.TextVertical = config.AnswerInfo.ContentVertical;
				answer.TextMargin = config.AnswerInfo.ContentMargin;
				answer.DblTextFontSize = config.AnswerInfo.DblFontSize;
				answer.TextForeground = config.AnswerInfo.FontColor;
				answer.QuestionId = item.QuestionId;
				lstItems.Add(answer);
			}

			return lstItems;
		}

		/// <summary>
		/// 编辑游戏
		/// </summary>
		/// <param name="gameData"></param>
		/// <param name="lstEntity"></param>
		/// <param name="pageSize"></param>
		/// <param name="owner"></param>
		/// <returns></returns>
		public override List<SWGameItemBase> EditGame(SWGameData gameData, List<SWGameItemBase> lstEntity, Size pageSize, Window owner)
		{
			// The config is fetched from the cache and its titles are rewritten below, so the
			// dialog opens showing the current content.
			var config = GameCacheHelper.Instance.GetConfigByData(gameData) as SWClassifyConfig;
			var editData = new SWClassifyEdit();
			// Snapshot of the titles before editing; titles missing from it after the dialog count
			// as new.
			var editDataSelect = new SWClassifyEdit();
			var lstTitle = lstEntity.Where(p => p is SWClassifyQuestion);
			var lstAnswers = new List<SWClassifyAnswer>();
			foreach (var item in lstEntity.Where(p => p is SWClassifyAnswer))
			{
				lstAnswers.Add(item as SWClassifyAnswer);
			}

			foreach (var item in lstTitle)
			{
				var data = item as SWClassifyQuestion;
				var question = new SWClassifyEditTitle();
				question.Id = data.ID;
				question.StrContent = data.StrContent;
				// Copies the answer dictionary, so the edit model does not share the question's
				// own dictionary.
				question.DicAnswers = new Dictionary<Guid, string>(data.DicAnswer);
				editData.LstData.Add(question);
			}

			// Writes titles and answers back by position, so config.LstTitles must have at least
			// as many entries as there are questions; answers are matched to questions through
			// QuestionId.
			var i = 0;
			foreach (var item in lstTitle)
			{
				config.LstTitles[i].StrTitleContent = item.StrContent;
				config.LstTitles[i].LstAnswers = lstAnswers.Where(p => p.QuestionId == item.ID).Select(a => a.StrContent).ToList();
				i++;
			}

			// A new list with the same title objects; it records which titles existed before the
			// dialog.
			editDataSelect.LstData = new List<SWClassifyEditTitle>(editData.LstData);
			var winData = WinFactory.Instance.CreateWinInstance(SWGameType.趣味分类, config, true, owner, editData);
			// Returns null both when no edit window is available and when the dialog is not closed
			// with OK.
			if (winData == null)
			{
				return null;
			}

			winData.ShowDialog();

			if (winData.Result != WinEditCloseType.OK)
			{
				return null;
			}

			// Copies the list but not the elements, so content changes below alter the caller's
			// elements directly.
			var lstAllDI = new List<SWGameItemBase>(lstEntity);
			var editEntity = new SWClassifyEdit();//需要重构新建DI内容的集合

			// 计算增加的和新编辑的
			foreach (var item in editData.LstData)
			{
				// A title with no match in the snapshot is new and goes to GetAddLstSWElement
				// together with all its answers.
				var q = editDataSelect.LstData.FirstOrDefault(p => p.Id == item.Id);
				if (q == null)
				{
					editEntity.LstData.Add(item);
				}
				else
				{
					foreach (var answer in item.DicAnswers)
					{
						// An answer key the question did not have before becomes a new answer
						// element; a known key only updates the text of the existing element.
						if (!q.DicAnswers.Any(p => p.Key == answer.Key))
						{
							// 新增的答案 answer
							editEntity.LstAddAnswer.Add(new SWClassifyEditAnswer
							{
								Id = answer.Key,
								QuestionId = item.Id,
								StrContent = answer.Value
							});
						}
						else
						{
							//编辑内容
							lstAllDI.First(p => p.ID == answer.Key).StrContent = answer.Value;
						}
					}

					// The existing question takes the edited text and the edited answer
					// dictionary.
					var diQuestion = lstAllDI.First(p => p.ID == item.Id) as SWClassifyQuestion;
					diQuestion.StrContent = item.StrContent;
					diQuestion.DicAnswer = item.DicAnswers;
				}
			}

			// New elements are built before deletion, so they are not subject to the removal check
			// below.
			var newDI = GetAddLstSWElement(config, gameData, pageSize, editEntity);

			// 需要删除的
			for (int x = lstAllDI.Count - 1; x >= 0; x--)
			{
				var item = lstAllDI[x];
				if (!editData.LstData.Any(p => p.Id == item.ID || p.DicAnswers.Keys.Contains(item.ID)))
				{
					lstAllDI.Remove(item);
				}
			}
			// Runs before AddRange, so lstAllDI still holds only the surviving old elements, which
			// SetNewDIPosition counts to place new answers below them.
			SetNewDIPosition(config, lstAllDI, newDI, pageSize);


			lstAllDI.AddRange(newDI);

			return lstAllDI;
		}

		public override void ShowAnswer(SWGameData gameData, GameCanvas canvas, object param)
		{
			// The base is called without the element list; this method uses the list itself to
			// build the answer view.
			base.ShowAnswer(gameData, canvas, null);
			var lstItem = param as List<SWGameItemBase>;
			if (lstItem != null)
			{
				List<SWClassifyTitle> lstTitle = new List<SWClassifyTitle>();
				// Groups answers under their question in question order through QuestionId, giving
				// the title and answer layout the answer view displays.
				var lstQuestion = lstItem.Where(p => p is SWClassifyQuestion);
				List<SWClassifyAnswer> lstAnswers = new List<SWClassifyAnswer>();
				foreach (var item in lstItem.Where(p => p is SWClassifyAnswer))
				{
					lstAnswers.Add(item as SWClassifyAnswer);
				}
				foreach (var item in lstQuestion)
				{
					var title = new SWClassifyTitle();
					title.StrTitleContent = item.StrContent;
					title.LstAnswers = lstAnswers.Where(p => p.QuestionId == item.ID).Select(a => a.StrContent).ToList();
					lstTitle.Add(title);
				}
				var answerView = LayoutFactory.Instance.ShowClassifyAnswerView(gameData, canvas);
				// If no answer view is returned, nothing is shown.
				if (answerView != null)
				answerView.SetDataSource(lstTitle);
			}
		}

		public override void ResetGame(SWGameData gameData, GameCanvas canvas)
		{
			// Resetting only closes the answer view that ShowAnswer opened.
			LayoutFactory.Instance.CloseClassifyAnswerView(canvas);
		}

		/// <summary>
		/// 设置DI新的位置
		/// </summary>
		/// <param name="config"></param>
		/// <param name="lstOldDI"></param>
		/// <param name="lstNewDI"></param>
		/// <param name="pageSize"></param>
		private void SetNewDIPosition(SWGameConfig config, List<SWGameItemBase> lstOldDI, List<SWGameItemBase> lstNewDI, Size pageSize)
		{
			// Only the new elements are moved; old elements keep their positions.
			int i = 0;
			var newTitle = lstNewDI.Where(p => p is SWClassifyQuestion);
			var lstTitlePosition = GetTitlePosition(config, newTitle.Count(), pageSize);
			foreach (var item in newTitle)
			{
				var pos = lstTitlePosition[i];
				// New titles get a layout computed for their count alone, shifted 50 right and 50
				// down.
				item.DblX = pos.X+50;
				item.DblY = pos.Y+50;
				i++;
			}

			i = 0;
			var oldAnswer = lstOldDI.Where(p => p is SWClassifyAnswer);
			var newAnswer = lstNewDI.Where(p => p is SWClassifyAnswer);
			var lstAnswerPosition = GetAnswerPosition(config, newAnswer.Count(), pageSize);
			double newHeight = 0;
			if (oldAnswer.Count()>0)
			{
				// Places new answers below the old ones, counting 8 old answers per row; for
				// example 10 old answers of height 80 give 2 rows, so newHeight is 160.
				int rowCount = (int)Math.Ceiling(oldAnswer.Count() / 8d);
				newHeight = oldAnswer.First().DblHeight *rowCount;
			}
			
			foreach (var item in newAnswer)
			{
				var pos = lstAnswerPosition[i];
				item.DblX = pos.X+50;
				item.DblY = pos.Y + newHeight;
				((SWClassifyAnswer)item).DblOldX = pos.X + 50;
				((SWClassifyAnswer)item).DblOldY = pos.Y + newHeight;
				i++;
			}
		}

		public override List<Vector> GetAnswerPosition(SWGameConfig config, int itemCount, Size pageSize)
		{
			var _config = config as SWClassifyConfig;
			var lstVector = new List<Vector>();
			// Each slot is exactly the answer's size, since the gap and side margins are both
			// zero.
			Size gapSize = new Size(_config.AnswerInfo.DblWidth, _config.AnswerInfo.DblHeight);
			double intGap = 0;
			double intSide = 0;
			//计算选项每条之间边的间距
			double itemWidth = gapSize.Width + intGap * 2;

			switch (_config.TitleDirection)
			{
				/*
				 * 横排,但是需要计算每行的容错
				 */
				case SWGameDirection.下:
				case SWGameDirection.上:
					// rowCount is how many answers fit across the page, and collomCount is how
					// many lines are needed; for example width 1000, answer width 120 and 10
					// answers give rowCount 8 and collomCount 2.
					int rowCount = Math.Floor((pageSize.Width - intSide * 2) / itemWidth).ToInt32();
					int collomCount = Math.Ceiling(itemCount.ToDouble() / rowCount).ToInt32();
					double totalWidth = 0;
					// With fewer answers than fit in one line, the block is only as wide as those
					// answers; otherwise it is one full line wide. In the example, 960 wide with X
					// at 20.
					if (itemCount < rowCount)
					{
						totalWidth = itemCount * (gapSize.Width + intGap * 2) + intSide * 2;
					}
					else
					{
						totalWidth = rowCount * (gapSize.Width + intGap * 2) + intSide * 2;
					}
					var totalHeight = collomCount * (gapSize.Height + intGap * 2);
					double X = (pageSize.Width - totalWidth) / 2;
					double Y = 0;
					// With titles at the bottom, the answer block is centred vertically in the
					// area below the split line; otherwise it is centred in the area above it.
					if (_config.TitleDirection == SWGameDirection.下)
					{
						Y = _config.DblSplitLine + (pageSize.Height - _config.DblSplitLine - totalHeight) / 2;
					}
					else
					{
						Y = (_config.DblSplitLine - totalHeight) / 2;
					}

					for (int intRow = 0; intRow < collomCount; intRow++)
					{
						var posY = Y + (gapSize.Height + intGap * 2) * intRow;

						for (int intColomn = 0; intColomn < rowCount; intColomn++)
						{
							// Stops the last, partly filled line once every answer has a slot.
							if (intRow * rowCount + intColomn >= itemCount)
							{
								break;
							}
							var posX = X + (gapSize.Width + intGap * 2) * intColomn;
							lstVector.Add(new Vector(posX, posY));
						}
					}

					break;
				case SWGameDirection.左:
					// Left and right title layouts return a single (0,0) position whatever
					// itemCount is.
					lstVector.Add(new Vector(0, 0));
					break;
				case SWGameDirection.右:
					lstVector.Add(new Vector(0, 0));
					break;
				default:
					break;
			}

			// Shuffled by ordering on random Guids, so answers land in a different order on each
			// call.
			return lstVector.OrderBy(item => Guid.NewGuid()).ToList();
		}

		private SWClassifyQuestion CreateQuestion(SWClassifyConfig config, SWClassifyGameData data, string content, Vector position,string titleBg)
		{
			// DblOldX and DblOldY start equal to the initial position; DicAnswer starts empty and
			// callers fill it.
			var question = SWElementFactory.Create(SWElementType.趣味分类题目) as SWClassifyQuestion;
			// The background path is the game type's cache folder, then the template id, then the
			// title's own background file.
			question.StrBackgroundKey = Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(config.Type), config.StrTemplateId, titleBg);
			question.BelongPlayerId = data.LstPlayer[0].PlayerId;
			question.StrContent = content;
			question.DblWidth = config.TitleInfo.DblWidth;
			question.DblHeight = config.TitleInfo.DblHeight;
			question.DblX = position.X;
			question.DblY = position.Y;
			question.DblOldX = position.X;
			question.DblOldY = position.Y;
			question.TextHorizontal = config.TitleInfo.ContentHorizontal;
			question.TextVertical = config.TitleInfo.ContentVertical;
			question.TextMargin = config.TitleInfo.ContentMargin;
			question.DblTextFontSize = config.TitleInfo.DblFontSize;
			question.TextForeground = config.TitleInfo.FontColor;
			question.DicAnswer = new Dictionary<Guid, string>();

			return question;
		}

		private SWClassifyAnswer CreateAnswer(SWClassifyConfig config, SWClassifyGameData data, string content, Guid questionId, Vector position)
		{
			// The background and both animation images share the same cache and template folder
			// prefix.
			var answer = SWElementFactory.Create(SWElementType.趣味分类选项) as SWClassifyAnswer;
			answer.StrBackgroundKey = Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(config.Type), config.StrTemplateId, config.AnswerInfo.StrImagePath);
			answer.StrActionGif = Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(config.Type), config.StrTemplateId, config.AnswerInfo.StrActionImagePath);
			answer.StrNormalGif = Path.Combine(CommonHelper.Instance.GetCacheDirByGameType(config.Type), config.StrTemplateId, config.AnswerInfo.StrNormalImagePath);
			answer.DblWidth = config.AnswerInfo.DblWidth;
			answer.DblHeight = config.AnswerInfo.DblHeight;
			answer.DblX = position.X;
			answer.DblY = position.Y;
			answer.DblOldX = position.X;
			answer.DblOldY = position.Y;
			answer.BelongPlayerId = data.LstPlayer[0].PlayerId;
			answer.StrContent = content;
			answer.TextHorizontal = config.AnswerInfo.ContentHorizontal;
			answer.TextVertical = config.AnswerInfo.ContentVertical;
			answer.TextMargin = config.AnswerInfo.ContentMargin;
			answer.DblTextFontSize = config.AnswerInfo.DblFontSize;
			answer.TextForeground = config.AnswerInfo.FontColor;
			// QuestionId links the answer to its question; ShowAnswer and EditGame group answers
			// by this id.
			answer.QuestionId = questionId;

			return answer;
		}

		public override List<Vector> GetTitlePosition(SWGameConfig config, int titleCount, Size pageSize)
		{
			var _config = config as SWClassifyConfig;
			List<Vector> lstVector = new List<Vector>();
			Size gapSize = new Size(_config.TitleInfo.DblWidth, _config.TitleInfo.DblHeight);
			switch (_config.TitleDirection)
			{
				case SWGameDirection.下:
				case SWGameDirection.上:
					double itemWidth = titleCount * gapSize.Width;
					// Spreads the titles evenly, with equal gaps at both ends and between them;
					// for example page width 1000, 3 titles of width 200 give a gap of 100 and X
					// positions 100, 400 and 700.
					double pos = (pageSize.Width - itemWidth) / (titleCount + 1);
					double Y = 0;
					// With the bottom layout, titles sit just above the split line; otherwise
					// their top edge is on it.
					if (_config.TitleDirection == SWGameDirection.下)
					{
						Y = _config.DblSplitLine - gapSize.Height;
					}
					else
					{
						Y = _config.DblSplitLine;
					}
					for (int x = 0; x < titleCount; x++)
					{
						lstVector.Add(new Vector() { X = x * gapSize.Width + (x + 1) * pos, Y = Y });
					}
					break;
				case SWGameDirection.左:
					// Left and right layouts return a single (0,0) position regardless of
					// titleCount.
					lstVector.Add(new Vector(0, 0));
					break;
				case SWGameDirection.右:
					lstVector.Add(new Vector(0, 0));
					break;
				default:
					break;
			}
			return lstVector;
		}
		#endregion
	}
}
