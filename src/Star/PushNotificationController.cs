/*
 * Registers this Android device for push notifications and can unregister it again. RegisterDevice
 * passes the sender ID and RegisterAndroidDeviceCallback to GCM.Register. That callback receives a
 * registration ID and asks Amazon SNS to create a platform endpoint for it. The endpoint ARN from
 * the reply is kept for UnregisterDevice, which deletes that endpoint. The SNS client and its
 * Cognito credentials are created on first use and then reused, and progress text builds up in
 * m_Log for GetLog.
 */
using System;
using UnityEngine;
using Amazon;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.SimpleNotificationService;

namespace Star
{
	public class PushNotificationController : MonoBehaviour
	{
		private string IdentityPoolId = "YOUR_IDENTITY_POOL_ID";
		private string AndroidPlatformApplicationArn = "YOUR_PLATFORM_APPLICATION_ARN";
		//　以下は上記のAWS Mobile SDKの手順にあるGCMに従ったCloud
		//  MessagingのsenderIDです。
		private string GoogleConsoleProjectId = "YOUR_SENDER_ID";
		/// <summary>
		/// Both region strings are system names that RegionEndpoint.GetBySystemName resolves each
		/// time the matching property is read.
		/// </summary>
		private string CognitoIdentityRegion = "ap-northeast-1";
		private string SNSRegion = "ap-northeast-1";
	
		/// <summary>
		/// Status text for display: RegisterDevice resets it, then the callbacks replace it or
		/// append to it.
		/// </summary>
		private string m_Log = string.Empty;
	
		private string _endpointArn;

		public string EndpointArn {
			get { return _endpointArn; }
		}
	
		private AWSCredentials _credentials;
		/// <summary>
		/// Built once from the pool ID and the Cognito region, then reused; SnsClient reads it, so
		/// the client and the credentials are created together on the first SNS call.
		/// </summary>
		private AWSCredentials Credentials
		{
			get
			{
				if (_credentials == null)
					_credentials = new CognitoAWSCredentials(IdentityPoolId, _CognitoIdentityRegion);
				return _credentials;
			}
		}
	
		private IAmazonSimpleNotificationService _snsClient;
		private IAmazonSimpleNotificationService SnsClient
		{
			get {
				if (_snsClient == null) {
					_snsClient = new AmazonSimpleNotificationServiceClient (Credentials, _SNSRegion);
				}
				return _snsClient;
			}
		}
	
		private RegionEndpoint _CognitoIdentityRegion
		{
			get
			{
				return RegionEndpoint.GetBySystemName(CognitoIdentityRegion);
			}
		}
		private RegionEndpoint _SNSRegion
		{
			get
			{
				return RegionEndpoint.GetBySystemName(SNSRegion);
			}
		}

		/// <summary>
		/// Called on scene start.
		/// </summary>
		void Start ()
		{
			// 以下はendpoint を作成する前にAWS
			// Mobile SDKを初期化しています。
			Amazon.UnityInitializer.AttachToGameObject (this.gameObject);
		}

		/// <summary>
		/// Registers the device for Push Notifications using GCM.
		/// </summary>
		public void RegisterDevice ()
		{
			if (string.IsNullOrEmpty (GoogleConsoleProjectId)) {
				Debug.Log ("sender id is null");
				return;
			} 
		
			m_Log = string.Empty;
		
			// これにより、GCM Pluginは、UIケースを処理し、現在のデバイスに登録IDを送信します。
		
			GCM.Register (RegisterAndroidDeviceCallback, GoogleConsoleProjectId);
		}

		/// <summary>
		/// Registers the Android device callback.
		/// </summary>
		/// <param name="regId">Reg identifier.</param>
		private void RegisterAndroidDeviceCallback (string regId)
		{	
			// An empty or null ID ends the flow here, so no endpoint is requested and EndpointArn
			// keeps its earlier value.
			if (string.IsNullOrEmpty (regId)) {
				m_Log = string.Format ("Failed to get the registration id");
				return;
			} 
		
			m_Log = string.Format ("Your registration Id is = {0}", regId);

			SnsClient.CreatePlatformEndpointAsync (new Amazon.SimpleNotificationService.Model.CreatePlatformEndpointRequest () {
				Token = regId,
				PlatformApplicationArn = AndroidPlatformApplicationArn}, CreatePlatformEndpointAsyncAndroidCallback);

		}

		private void CheckForDeviceToken ()
		{
		}

		private void CreatePlatformEndpointAsyncAndroidCallback (AmazonServiceResult<Amazon.SimpleNotificationService.Model.CreatePlatformEndpointRequest,Amazon.SimpleNotificationService.Model.CreatePlatformEndpointResponse> resultObject)
		{
			// On an exception nothing is stored or logged, so EndpointArn and m_Log stay as they
			// were.
			if (resultObject.Exception == null) {
				// Success
				var response = resultObject.Response;
				_endpointArn = response.EndpointArn;
				// Appends to the registration ID message set above rather than replacing it.
				m_Log += string.Format ("Platform endpoint arn is = {0}", response.EndpointArn);
				Debug.Log("end point = " + response.EndpointArn);
			}

		}

		/// <summary>
		/// Unregisters from Push Notifications.
		/// </summary>
		public void UnregisterDevice ()
		{
			// Without an endpoint ARN from a successful registration there is nothing to delete,
			// so the call is skipped.
			if (!string.IsNullOrEmpty (_endpointArn)) {
				SnsClient.DeleteEndpointAsync (new Amazon.SimpleNotificationService.Model.DeleteEndpointRequest () {
					EndpointArn = _endpointArn 
				}, UnregisterDeviceCallback);
			}
		}

		private void UnregisterDeviceCallback (AmazonServiceResult<Amazon.SimpleNotificationService.Model.DeleteEndpointRequest,Amazon.SimpleNotificationService.Model.DeleteEndpointResponse> resultObject)
		{
			if (resultObject.Exception == null) {
				// Success
				Debug.Log ("Deleted the endpoint. You will not get any new notifications");
				m_Log = "You will not get any new notifications";
			}
		}

		public string GetLog() {
			return m_Log;
		}
	}
}
