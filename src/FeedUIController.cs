/*
 * Drives the feed page's top UI: a progress bar, a thermometer with a moving pointer and a done
 * button, each slid in and out with DOTween between marker positions under two anchors. Init must
 * run first, because it looks up every child transform and position the other methods use.
 * FeedManager passes in progress and temperature values from 0 to 1, and relies on the SetProgress
 * callback to learn when the bar is full.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class FeedUIController : MonoBehaviour
{
	/// <summary>
	/// The bar width at full progress, and the pointer's travel on each side of centre; SetProgress
	/// and SetTemperature scale their 0-1 inputs by these.
	/// </summary>
	private const float BAR_FULL_LENGTH = 380;
	private const float TEMPERATURE_LENGTH = 180;

	public Transform AnchorTop;
	public Transform AnchorTopRight;

	private Transform _transform;
	private GameObject _gameObject;

	private Transform _doneBtn;
	private Transform _thermograph;
	private Transform _pointer;

	private Transform _progress;
	private RectTransform _progressBar;

	private Vector3 _doneHidePos;
	private Vector3 _doneShowPos;

	private Vector3 _topshowPos;
	private Vector3 _topHidePos;
	
	public void AllDone()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_close");
		ShowDoneBtn( false );
		Loading.Create( "Dressup", 1.5f );
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		_transform 	= transform;
		_gameObject = gameObject;

		InitTransRef();
		InitPos();
	}

	/// <summary>
	/// Sets the progress.
	/// </summary>
	/// <param name="progress">Progress.</param>
	/// <param name="cb">Cb.</param>
	public void SetProgress( float progress, Action cb )
	{
		// 0.00263 is close to 1/380, so this turns the current width back into a 0-1 value: a full
		// 380-wide bar reads about 0.999. The bar only grows, so lower values are ignored, and
		// values above 1 are clamped.
		float curProgress = _progressBar.sizeDelta.x * 0.00263f;
		if( progress > curProgress )
		{
			if( progress > 1 )
			{
				progress = 1;
			}

			DOTween.To( x=>
			{
				_progressBar.sizeDelta = new Vector2( x, _progressBar.sizeDelta.y );
			}, _progressBar.sizeDelta.x, progress * BAR_FULL_LENGTH, 0.15f ).OnComplete(()=>
			{
				// cb runs whenever a tween ends with the bar at 379 or more. Because 1 still
				// exceeds 0.999, later calls can run cb again, so callers guard it.
				if( _progressBar.sizeDelta.x >= BAR_FULL_LENGTH - 1 && cb!=null )
				{
					cb();
				}
			});
		}
	}

	/// <summary>
	/// Shows the progress bar.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void ShowProgress( bool isShow )
	{
		// Killing the panel's tweens first stops an earlier hide from deactivating it after a new
		// show. Showing also empties the bar, so the next SetProgress grows it from 0.
		_progress.DOKill();
		if( isShow )
		{
			_progress.localPosition = _topHidePos;
			_progress.gameObject.SetActive( true );

			Vector2 size = _progressBar.sizeDelta;
			size.x = 0;
			_progressBar.sizeDelta = size;
			_progress.DOLocalMove( _topshowPos, 0.5f ).OnComplete(()=> 
			{
				
			});
		}
		else
		{
			_progress.DOLocalMove( _topHidePos, 0.5f ).OnComplete(()=> 
			{
				_progress.gameObject.SetActive( false );
			});
		}
	}

	/// <summary>
	/// Shows the thermograph.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	/// <param name="cb">Cb.</param>
	public void ShowThermograph( bool isShow, Action cb )
	{
		if( isShow )
		{
			_thermograph.localPosition = _topHidePos;
			_thermograph.gameObject.SetActive( true );
			// The pointer starts at x 180, the position SetTemperature gives for a temperature of
			// 0.
			_pointer.localPosition = new Vector3( TEMPERATURE_LENGTH, -30, 0 );
			_thermograph.DOLocalMove( _topshowPos, 0.5f ).OnComplete(()=> 
			{
				if( cb != null )
				{
					cb();
				}
			});
		}
		else
		{
			_thermograph.DOLocalMove( _topHidePos, 0.5f ).OnComplete(()=> 
			{
				_thermograph.gameObject.SetActive( false );
				if( cb != null )
				{
					cb();
				}
			});
		}
	}

	/// <summary>
	/// Sets the temperature.
	/// </summary>
	/// <param name="temperature">Temperature.</param>
	public void SetTemperature( float temperature )
	{
		Vector3 pos = _pointer.localPosition;
		// A temperature of 0 maps to x 180, 0.5 maps to 0 and 1 maps to -180.
		pos.x = TEMPERATURE_LENGTH - temperature * TEMPERATURE_LENGTH * 2;
		_pointer.localPosition = pos;
	}

	public void ShowDoneBtn( bool isShow )
	{
		if( isShow )
		{
			_doneBtn.gameObject.SetActive( true );
			_doneBtn.DOLocalMove( _doneShowPos, 1f ).OnComplete(()=> 
			{
				
			});
		}
		else
		{
			_doneBtn.DOLocalMove( _doneHidePos, 1f ).OnComplete(()=>
			{
				_doneBtn.gameObject.SetActive( false );	
			});
		}
	}

	/// <summary>
	/// Inits the trans reference.
	/// </summary>
	private void InitTransRef()
	{
		_thermograph = AnchorTop.FindChild( "thermograph" );
		_pointer	 = _thermograph.FindChild( "Pointer" );

		_progress    = AnchorTop.FindChild( "Progress" );
		_progressBar = _progress.FindChild( "Bar" ).GetComponent<RectTransform>();

		_doneBtn	 = AnchorTopRight.FindChild( "Done" );
	}

	/// <summary>
	/// Inits the position.
	/// </summary>
	private void InitPos()
	{
		// The progress panel and the thermograph share ShowPos and HidePos, so both slide along
		// the same path.
		_topshowPos = AnchorTop.FindChild( "ShowPos" ).localPosition;
		_topHidePos = AnchorTop.FindChild( "HidePos" ).localPosition;
		_doneHidePos = AnchorTopRight.FindChild( "DoneHidePos" ).localPosition;
		_doneShowPos = AnchorTopRight.FindChild( "DoneShowPos" ).localPosition;
	}
}
