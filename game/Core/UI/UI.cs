using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace ElleLia.Core.UI.Data
{
	/// <summary>
	/// A part of a panel: its transform, and the runtime elements made under it from a template.
	/// </summary>
	[Serializable]
	public class UiElement
	{
		[SerializeField] private RectTransform _transform;
		[SerializeField] private GameObject _runtimeTemplate;

		private readonly List<GameObject> _runtimeElements = new();

		public RectTransform Transform => _transform;

		public GameObject AddRuntimeElement()
		{
			GameObject element = UnityEngine.Object.Instantiate(_runtimeTemplate, _transform);
			element.SetActive(true);
			_runtimeElements.Add(element);
			return element;
		}

		public void DestroyRuntimeElement(RectTransform p_element)
		{
			_runtimeElements.Remove(p_element.gameObject);
			UnityEngine.Object.Destroy(p_element.gameObject);
		}

		public void DestroyAllRuntimeElements()
		{
			foreach (GameObject element in _runtimeElements)
				UnityEngine.Object.Destroy(element);
			_runtimeElements.Clear();
		}

		public IEnumerable<T> GetAllReferencesOfType<T>() => _transform.GetComponentsInChildren<T>(true);
	}

	public interface IDraggable
	{
		RectTransform RectTransform { get; }
		CanvasGroup CanvasGroup { get; }
	}
}

namespace ElleLia.Core.UI.Logic
{
	using ElleLia.Core.UI.Data;

	[Serializable]
	public class PanelReferences
	{
		[SerializeField] private UiElement[] _panelElements = Array.Empty<UiElement>();

		public UiElement[] PanelElements => _panelElements;
	}

	/// <summary>
	/// A panel of the game's UI: opening shows it and runs PreActivationLogic, closing runs
	/// DeactivationLogic and hides it; while shown it gets OnUpdate each frame and OnLocaleChanged
	/// when the selected locale changes.
	/// </summary>
	public abstract class PanelController : MonoBehaviour
	{
		[SerializeField] private PanelReferences _panelReferences = new();

		public PanelReferences PanelReferences => _panelReferences;
		protected ISceneContainer SceneContainer { get; private set; }

		public virtual void Initialize(ISceneContainer p_sceneContainer) => SceneContainer = p_sceneContainer;

		public void Open()
		{
			gameObject.SetActive(true);
			PreActivationLogic();
		}

		public void Close()
		{
			DeactivationLogic();
			gameObject.SetActive(false);
		}

		public abstract void PreActivationLogic();

		public virtual void DeactivationLogic() => EventSystem.current?.SetSelectedGameObject(null);

		public virtual void OnUpdate() { }

		public virtual void OnLocaleChanged() { }

		private void Update() => OnUpdate();

		private void OnEnable() => LocalizationSettings.SelectedLocaleChanged += LocaleChangedHandler;

		private void OnDisable() => LocalizationSettings.SelectedLocaleChanged -= LocaleChangedHandler;

		private void LocaleChangedHandler(Locale p_locale) => OnLocaleChanged();
	}

	[Serializable]
	public struct DragOptions
	{
		/// <summary>
		/// The dragged element's alpha while it follows the pointer.
		/// </summary>
		public float DraggedAlpha;
	}

	/// <summary>
	/// Moves a dragged element with the pointer each frame, and puts it back in its place and
	/// order when the drag ends.
	/// </summary>
	public class DragAndDropController
	{
		private IDraggable _dragged;
		private Transform _parent;
		private int _siblingIndex;
		private Vector2 _startPosition;
		private Vector2 _pointerPosition;

		public bool IsDragging => _dragged != null;

		public void BeginDrag(PointerEventData p_eventData, IDraggable p_draggable, Transform p_parent, DragOptions p_options)
		{
			if (p_draggable == null)
				return;

			_dragged = p_draggable;
			_parent = p_parent;
			_siblingIndex = p_draggable.RectTransform.GetSiblingIndex();
			_startPosition = p_draggable.RectTransform.anchoredPosition;
			_pointerPosition = p_eventData.position;
			p_draggable.CanvasGroup.alpha = p_options.DraggedAlpha;
		}

		public void Drag(PointerEventData p_eventData) => _pointerPosition = p_eventData?.position ?? _pointerPosition;

		public void Update()
		{
			if (IsDragging)
				_dragged.RectTransform.anchoredPosition = _pointerPosition;
		}

		public void EndDrag(PointerEventData p_eventData)
		{
			if (!IsDragging)
				return;

			RectTransform rect = _dragged.RectTransform;
			rect.SetParent(_parent);
			rect.SetSiblingIndex(_siblingIndex);
			rect.anchoredPosition = _startPosition;
			_dragged.CanvasGroup.alpha = 1f;
			_dragged = null;
		}
	}
}
