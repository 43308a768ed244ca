public class TweenFlow : AbstractTweenCollection
{
	public TweenFlow setId( int id )
	{
		this.id = id;
		return this;
	}
	
	
	public TweenFlow setIterations( int iterations )
	{
		this.iterations = iterations;
		return this;
	}

	
	public TweenFlow setIterations( int iterations, LoopType loopType )
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}
	
	
	public TweenFlow setUpdateType( UpdateType updateType )
	{
		this.updateType = updateType;
		return this;
	}


	/// <summary>
	/// raw method dealing with a TweenItem that properly insert it into the list at the correct startTime
	/// </summary>
	void insert( TweenFlowItem item )
	{
		if( item.tween != null && !item.tween.isValid() )
			return;
		
		if( float.IsInfinity( item.duration ) )
		{
			UnityEngine.Debug.Log( "adding a Tween with infinite iterations to a TweenFlow is not permitted" );
			return;
		}
		
		// remove from any other running Tweens
		if( item.tween != null )
			Go.removeTween( item.tween );
		
		// add the tween
		_tweenFlows.Add( item );
		_tweenFlows.Sort( ( TweenFlowItem x, TweenFlowItem y ) => { return x.startTime.CompareTo( y.startTime ); } );
		
		// update duration
		duration = UnityEngine.Mathf.Max( item.startTime + item.duration, duration );
		totalDuration = duration * iterations;
	}
	
	
	/// <summary>
	/// inserts an existing Tween at the specified startTime. Note: this should not be called outside of tweenUpdate.
	/// WARNING: insert Tweens have their delay completely ignored. Any pauses in the TweenFlow should be set with a blank Tween and a timing only.
	/// </summary>
	public TweenFlow insert( float startTime, AbstractTween tween )
	{
		var item = new TweenFlowItem( startTime, tween );
		insert( item );
		return this;
	}

}
