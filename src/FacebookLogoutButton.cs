/*
 * Facebook button whose press logs the player out; its other overrides only defer to the base
 * class.
 */
using UnityEngine;

public class FacebookLogoutButton : FacebookCommonButton 
{
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void FacebookButtonPressed(InputManager.TouchCollision _collisionInfo) 
	{
		BravoFacebookManager.Instance.LogOut();
	}
	
	protected override void LoginSucceed()
	{
		base.LoginSucceed();
	}
	
	public override void LogoutSucceed()
	{
		base.LogoutSucceed();
	}
}
