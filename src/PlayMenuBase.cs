/*
 * A base class for play-menu pages. It finds the owning PlayMenuRoot among its parents once and
 * exposes that root's current mode. Each page must supply the initialize, open and close steps.
 */
using UnityEngine;
using Toolbox;

namespace Uurnog
{
	public abstract class PlayMenuBase : MonoBehaviour
	{
		private PlayMenuRoot _playMenuRoot;

		protected PlayMenuRoot playMenuRoot
		{
			get
			{
				if (_playMenuRoot == null)
				{
					// The search includes inactive parents, so a page that has not been shown yet
					// can still reach its root. The result is cached after the first non-null hit.
					_playMenuRoot = transform.GetComponentInParentIncludingInactive<PlayMenuRoot>(true);
				}

				return _playMenuRoot;
			}
		}

		protected PlayMenuRoot.MenuMode currentMenu
		{
			get
			{
				return playMenuRoot.currentMenu;
			}
		}

		public abstract void Initialize();

		public abstract void OnOpen();
		public abstract void OnClose();
	}

}
