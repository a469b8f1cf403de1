/*
 * Builds and caches, per game type, lists of image descriptors for game backgrounds, question
 * backgrounds and answer images, read from the template.json in each subdirectory of that type's
 * cache directory. Each Get method first filters its own list by type and only scans the disk when
 * that filter finds nothing. Every descriptor it builds goes into both the cached list and the
 * returned list, so once a type has any entries, later calls skip the disk. A type that yields no
 * entries, because it has no directories or every conversion returns null, is rescanned on every
 * call. Results are new lists, but the descriptors in them are the cached objects themselves.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Choice;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Entity.Game.FillBlank;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Entity.Game.Pair;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Game.Common;
using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace TalmeRen.Game.BAL
{
	public class GamePropertyImgManager
	{
		private static GamePropertyImgManager _instance;

		/// <summary>
		/// These fields stay null until a Get method first runs or a setter assigns them.
		/// </summary>
		private List<SWGamePropertyImg> lstGameBackground;
		private List<SWGamePropertyImg> lstGameQuestionBackground;
		private List<SWGamePropertyImg> lstGameAnswerBackground;

		private GamePropertyImgManager() { }

		public static GamePropertyImgManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GamePropertyImgManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// The setters let callers replace a cache outright; assigning null makes the next Get call
		/// create an empty list and rebuild from disk.
		/// </summary>
		public List<SWGamePropertyImg> LstGameBackground { get => lstGameBackground; set => lstGameBackground = value; }
		public List<SWGamePropertyImg> LstGameQuestionBackground { get => lstGameQuestionBackground; set => lstGameQuestionBackground = value; }
		public List<SWGamePropertyImg> LstGameAnswerBackground { get => lstGameAnswerBackground; set => lstGameAnswerBackground = value; }

		private void ConverterJson(SWGameType type)
		{

		}

		/// <summary>
		/// 获取游戏的配图
		/// </summary>
		public List<SWGamePropertyImg> GetGameBackground(SWGameType type)
		{
			if (LstGameBackground == null)
			{
				LstGameBackground = new List<SWGamePropertyImg>();
			}
			// ToList copies the filtered entries into a new list, so later adds to result do not
			// change the query, and callers cannot shrink the cache through the returned list.
			var result = LstGameBackground.Where(p => p.GameType == type).ToList();
			// Zero matches means the type has not been loaded yet or produced nothing before;
			// either way the directories are scanned again.
			if (result.Count == 0)
			{
				// If the path returned for this type does not exist, Directory.GetDirectories
				// throws DirectoryNotFoundException, and the exception passes straight out of this
				// method.
				string[] templateDirs = Directory.GetDirectories(CommonHelper.Instance.GetCacheDirByGameType(type));
				result = new List<SWGamePropertyImg>();
				foreach (var dir in templateDirs)
				{
					var templatePath = Path.Combine(dir, "template.json");
					// A subdirectory whose template converts to null is silently skipped and adds
					// nothing.
					var item = GameJsonToObject.Instance.ConvertConfigByGameType(templatePath, type);
					if (item != null)
					{
						SWGamePropertyImg img = new SWGamePropertyImg();
						img.StrTemplateId = item.StrTemplateId;
						img.GameType = type;
						img.StrImagePath = item.BackgroundImg;
						// The entry is added to both the cache and the result, so this call
						// returns it and later calls find it by type without touching the disk.
						LstGameBackground.Add(img);
						result.Add(img);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 获取游戏问题的配图
		/// </summary>
		public List<SWGamePropertyImg> GetGameQuestionBackground(SWGameType type)
		{
			if (LstGameQuestionBackground == null)
			{
				LstGameQuestionBackground = new List<SWGamePropertyImg>();
			}
			var result = LstGameQuestionBackground.Where(p => p.GameType == type).ToList();
			if (result.Count == 0)
			{
				string[] templateDirs = Directory.GetDirectories(CommonHelper.Instance.GetCacheDirByGameType(type));
				result = new List<SWGamePropertyImg>();
				foreach (var dir in templateDirs)
				{
					var templatePath = Path.Combine(dir, "template.json");
					var item = GameJsonToObject.Instance.ConvertConfigByGameType(templatePath, type);
					if (item != null)
					{
						SWGamePropertyImg img = new SWGamePropertyImg();
						img.StrTemplateId = item.StrTemplateId;
						img.GameType = type;
						// For types with no case here, img keeps no image path but is still added
						// below.
						switch (type)
						{
							// Classify produces one entry per title, with IntIndex set to the
							// title's position; three titles give indexes 0, 1 and 2.
							case (SWGameType.Classify):
								// These casts rely on the converter returning the config class
								// that matches the type; any other class gives null, and reading
								// its members then throws.
								var classifyConfig = item as SWClassifyConfig;
								for (int i = 0; i < classifyConfig.LstTitles.Count; i++)
								{
									SWGamePropertyImg imgquestion = new SWGamePropertyImg();
									imgquestion.StrTemplateId = item.StrTemplateId;
									imgquestion.GameType = type;
									imgquestion.StrImagePath = classifyConfig.LstTitles[i].StrTitleBackground;
									imgquestion.IntIndex = i;
									LstGameQuestionBackground.Add(imgquestion);
									result.Add(imgquestion);
								}
								// This continue moves to the next directory, so the shared img is
								// dropped and only the per-title entries are kept.
								continue;
							case (SWGameType.Pair):
								var pairConfig = item as SWPairConfig;
								img.StrImagePath = pairConfig.TitleInfo.StrImagePath;
								break;
						}
						LstGameQuestionBackground.Add(img);
						result.Add(img);
					}
				}
			}
			return result;
		}
        /// <summary>
        /// 获取游戏的答案配图
        /// </summary>
        public List<SWGamePropertyImg> GetGameAnswerBackground(SWGameType type)
		{
			if (LstGameAnswerBackground == null)
			{
				LstGameAnswerBackground = new List<SWGamePropertyImg>();
			}
			var result = LstGameAnswerBackground.Where(p => p.GameType == type).ToList();
			if (result.Count == 0)
			{
				string[] templateDirs = Directory.GetDirectories(CommonHelper.Instance.GetCacheDirByGameType(type));
				result = new List<SWGamePropertyImg>();
				foreach (var dir in templateDirs)
				{
					var templatePath = Path.Combine(dir, "template.json");
					var item = GameJsonToObject.Instance.ConvertConfigByGameType(templatePath, type);
					if (item != null)
					{
						SWGamePropertyImg img = new SWGamePropertyImg();
						img.StrTemplateId = item.StrTemplateId;
						img.GameType = type;
						// The answer image source depends on the type: Classify and Pair read
						// their answer info, FillBlank reads its item image, and XiaoXiaoLe reads
						// its character image.
						switch (type)
						{
							case (SWGameType.Classify):
								var classifyConfig = item as SWClassifyConfig;
								img.StrImagePath = classifyConfig.AnswerInfo.StrImagePath;
								break;
							case (SWGameType.FillBlank):
								var fillBlankConfig = item as SWFillBlankConfig;
								img.StrImagePath = fillBlankConfig.StrItemImgPath;
								break;
							case (SWGameType.Pair):
								var pairConfig = item as SWPairConfig;
								img.StrImagePath = pairConfig.AnswerInfo.StrImagePath;
								break;
							case (SWGameType.Group):
								var groupConfig = item as SWGroupConfig;
								// The count comes from LstAnswers, but the paths are read from
								// LstItemsImg[i], so LstItemsImg needs at least as many items as
								// LstAnswers or an ArgumentOutOfRangeException is thrown.
								for (int i = 0; i < groupConfig.LstAnswers.Count; i++)
								{
									SWGamePropertyImg groupAnswerImg = new SWGamePropertyImg();
									groupAnswerImg.StrTemplateId = item.StrTemplateId;
									groupAnswerImg.GameType = type;
									groupAnswerImg.StrImagePath = groupConfig.LstItemsImg[i].StrImagePath;
									groupAnswerImg.IntIndex = i;
									LstGameAnswerBackground.Add(groupAnswerImg);
									result.Add(groupAnswerImg);
								}
								continue;
							case (SWGameType.XiaoXiaoLe):
								var XXLConfig = item as SWXiaoXiaoLeConfig;
								img.StrImagePath = XXLConfig.CharacterInfo.StrImagePath;
								break;
							case (SWGameType.Choice):
								// Choice always yields exactly four entries, answers A to D with
								// IntIndex 0 to 3, whatever the template contains.
								var choiceConfig = item as SWChoiceConfig;
								SWGamePropertyImg choiceImgA = new SWGamePropertyImg();
								choiceImgA.StrTemplateId = item.StrTemplateId;
								choiceImgA.GameType = type;
								choiceImgA.StrImagePath = choiceConfig.Answerinfo.AnswerA.StrImagePath;
								choiceImgA.IntIndex = 0;
								LstGameAnswerBackground.Add(choiceImgA);
								result.Add(choiceImgA);

								SWGamePropertyImg choiceImgB = new SWGamePropertyImg();
								choiceImgB.StrTemplateId = item.StrTemplateId;
								choiceImgB.GameType = type;
								choiceImgB.StrImagePath = choiceConfig.Answerinfo.AnswerB.StrImagePath;
								choiceImgB.IntIndex = 1;
								LstGameAnswerBackground.Add(choiceImgB);
								result.Add(choiceImgB);

								SWGamePropertyImg choiceImgC = new SWGamePropertyImg();
								choiceImgC.StrTemplateId = item.StrTemplateId;
								choiceImgC.GameType = type;
								choiceImgC.StrImagePath = choiceConfig.Answerinfo.AnswerC.StrImagePath;
								choiceImgC.IntIndex = 2;
								LstGameAnswerBackground.Add(choiceImgC);
								result.Add(choiceImgC);

								SWGamePropertyImg choiceImgD = new SWGamePropertyImg();
								choiceImgD.StrTemplateId = item.StrTemplateId;
								choiceImgD.GameType = type;
								choiceImgD.StrImagePath = choiceConfig.Answerinfo.AnswerD.StrImagePath;
								choiceImgD.IntIndex = 3;
								LstGameAnswerBackground.Add(choiceImgD);
								result.Add(choiceImgD);

								// Skips the shared img, because the four answer entries have
								// already been added.
								continue;
						}
						// Every type not handled by a continue case adds exactly one entry per
						// template.
						LstGameAnswerBackground.Add(img);
						result.Add(img);
					}
				}
			}
			return result;
		}
	}
}
