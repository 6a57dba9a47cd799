/*
 * Reports a lost internet connection when no echo has arrived from NetworkingBase for 10 seconds
 * of summed frame time. Start calls the handler once so that the wait is counted from zero.
 */
using UnityEngine;

public class EchoListener : MonoBehaviour
{
	private float lastEchoReceiveTime;
	private float currentTime;

	private float disconnectionTimeout = 10;

	void Start()
	{
		Singleton<NetworkingBase>.Instance.OnEcho += OnEchoReceived;
		OnEchoReceived();
	}

	void Update()
	{
		// After the timeout the error is reported every frame until another echo arrives.
		if (currentTime > lastEchoReceiveTime + disconnectionTimeout)
		{
			if (Singleton<NetworkingBase>.Instance != null)
			{
				Singleton<NetworkingBase>.Instance.OnErrorHandled(NetworkBase.ErrorCode.internetConnectionLost);
			}
		}

		currentTime += Time.deltaTime;
	}

	void OnEchoReceived()
	{
		lastEchoReceiveTime = currentTime;
	}

	void OnDestroy()
	{
		Singleton<NetworkingBase>.Instance.OnEcho -= OnEchoReceived;
	}
}
