/*
 * Rebuilds the news list on each Init: old rows are disposed and destroyed, then records whose
 * News is set and belongs to the current world map become rows, newest PublishGameTime first.
 * Canvas.ForceUpdateCanvases runs before each row sets its minimum height so text preferred
 * heights are measured. Close only clears row disposables; the rows themselves are destroyed on
 * the next Init.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
	public class NewsMenuPanelView : BasePanelView
	{
		public LayoutGroup NewsElementGrid;
		public GameObject NewsElementPrefab;

		public List<NewsElementView> List = new List<NewsElementView>();

		public void Init()
		{
			foreach (var item in List)
			{
				item.Dispose();
				Destroy(item.gameObject);
			}
			// ToList runs CreateElementView once per record right away, so the rows exist before
			// the canvas update.
			List = UserService.UserNewsRecordList.Where(x => x.News!=null && UserService.IsCorrectWorldMapNew(x.News)).OrderByDescending(x => x.PublishGameTime).Select(x => CreateElementView(x)).ToList();
			Canvas.ForceUpdateCanvases();
			foreach (var item in List)
			{
				item.UpdateLayoutElement();
			}

			UpdateTranslateText();
		}

		public override void UpdateTranslateText()
		{
			base.UpdateTranslateText();
		}

		public NewsElementView CreateElementView(UserNewsRecord userNewsRecord)
		{
			// Each row is parented under the grid and its scale reset to one before Init fills it.
			var instance = Instantiate(NewsElementPrefab);
			instance.transform.SetParent(NewsElementGrid.transform);
			instance.transform.localScale = Vector3.one;
			var NewsElementView = instance.GetComponent<NewsElementView>();
			NewsElementView.Init(userNewsRecord);
			return NewsElementView;
		}

		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close(true);
		}
		public override void Close(bool transition = true)
		{
			foreach (var item in List)
			{
				item.ClearDisposables();
			}
			base.Close(transition);
		}
	}
}
