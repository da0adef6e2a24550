/*
 * Declares a result contract that exposes a status, and a callback interface whose onResult
 * receives a result of type R.
 */
using UnityEngine;
using AOT;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		
		Com.Google.Android.Gms.Common.Api.Status getStatus();
		
	}
	
	
	
	
	
	
	
	public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result
	{
		void onResult(R arg_Result_1);
		
	}
	
	
	
	
	
	
	
	
}
