/*
 * Torch that toggles a child visual effect and a Wwise fire sound, lighting on enable and going
 * out on disable.
 */
using AK.Wwise;
using UnityEngine;
using UnityEngine.VFX;

namespace ElleLia.VF.Items.Logic
{
	public class TorchBehaviour : MonoBehaviour
	{
		[SerializeField] private bool _burnOnStart;
		[SerializeField] private AK.Wwise.Event _torchFireSFX;
		
		private bool _isBurning = false;
		private bool _burn = false;
		private VisualEffect _vfx;

		private void Awake()
		{
			// Includes inactive children, since the effect may start hidden.
			_vfx = GetComponentInChildren<VisualEffect>(true);
			if (!_burnOnStart) _vfx.gameObject.SetActive(false);
			
			_burn = _burnOnStart;
		}

		private void OnEnable()
		{
			if (_burn) Burn();
		}

		private void OnDisable()
		{
			Extinguish();
		}

		public void Burn()
		{
			// The burning flag keeps the sound from being posted twice.
			if (_isBurning) return;
			
			_vfx.gameObject.SetActive(true);
			_torchFireSFX?.Post(gameObject);
			
			_isBurning = true;
		}

		public void Extinguish()
		{
			if (!_isBurning) return;

			_vfx.gameObject.SetActive(false);
			_torchFireSFX?.Stop(gameObject, 0, AkCurveInterpolation.AkCurveInterpolation_Linear);
			
			// After any extinguish, _burn is true, so re-enabling the object lights the torch
			// again.
			_burn = true;
			_isBurning = false;
		}
	}
}
