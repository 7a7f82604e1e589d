/*
 * Shows the store list and the player's token count. The first Init builds one element per store
 * product except "Bundle" types, while later calls only re-run each element's Resubscribe, because
 * Close clears the elements' subscriptions. Each Init also re-subscribes to token changes and
 * scrolls the list back to the top. IsPurchasing is the shared guard that element and bundle views
 * check before starting an in-app purchase.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
	public class StorePanelView : BaseBottomPanelView
	{
		public Text UserTokenText;
		public LayoutGroup StoreElementGrid;
		public GameObject StoreElementPrefab;

		public List<StoreElementView> List = new List<StoreElementView>();

		private bool _inited;

        public bool IsPurchasing;

		public void Init()
		{
			if (!_inited)
			{
				_inited = true;

				// Bundle products are left out of the grid.
				var filterList = UserService.StoreProductList.Where(x => x.ProductType != "Bundle");

				List = filterList.Select(x => CreateElementView(x)).ToList();
			}
			else
			{
				foreach (var storeProductView in List)
				{
					// Elements persist across openings, so their buff and amount state is rebuilt
					// instead of recreating the views.
					storeProductView.Resubscribe();
				}
			}
			AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, (() => this.UserService.UserData.UserToken), _onUserTokenChanged));
			// Called once right away so the token text is correct before any change arrives.
			_onUserTokenChanged();

			//control scroll view start height is zero
			RectTransform contentRectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
			// Resets the content's vertical position so the list opens at the top instead of where
			// it was last scrolled.
			contentRectTransform.anchoredPosition = new Vector2(contentRectTransform.anchoredPosition.x, 0);

			UpdateTranslateText();
		}

		public override void UpdateTranslateText()
		{
			base.UpdateTranslateText();
			var count = List.Count;
			for (var i = 0; i < count; i++)
			{
				List[i].UpdateTranslateText();
			}
		}

		public StoreElementView CreateElementView(StoreProduct storeProduct)
		{
			var go = (GameObject)Instantiate(StoreElementPrefab);
			// Resetting the scale to one after reparenting keeps the element from inheriting an
			// unexpected scale under the grid.
			go.transform.SetParent(StoreElementGrid.transform);
			go.transform.localScale = Vector3.one;
			var itemView = go.GetComponent<StoreElementView>();
			itemView.Init(storeProduct);
			return itemView;
		}

		private void _onUserTokenChanged()
		{
			UserTokenText.text = Converters.ShortenNumberText(UserService.UserData.UserToken);
		}

		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.ToggleClose(this);
			ViewManager.MenuButtonView.ToggleHighlight(null);
		}

		public override void Close(bool transition = true)
		{
			// Element subscriptions are released here and rebuilt by Resubscribe on the next Init.
			foreach (var storeElementView in List)
			{
				storeElementView.ClearDisposables();
			}
			base.Close(transition);
		}
	}
}
