/*
 * Runs HTTP requests through coroutines with retries. A ServerRequest subclass prepares its WWW in
 * Run, and UniversalServerNegotiator waits on it. The negotiator then hands the bytes to SetData
 * and Completed, marks the request Completed and calls CompletionSuccessfull. Any error or
 * exception marks the request Error and triggers Retry, which waits RetryWait seconds and calls
 * Request again until Tries runs out, then calls CompletionFailed. JsonRequest serves a cached
 * copy from PlayerPrefs when one exists for its type and version. PngRequest decodes the response
 * into a texture.
 */
using UnityEngine;
using System.Collections;

public class ServerRequestConstant
{
	public const int DefaultTries = 4;
	public const int defaultRetryWait = 3;
}

public class ServerRequest
{
	public WWW Www;
	public byte[] Data;
	public ServerRequestState State;

	public int Tries = ServerRequestConstant.DefaultTries;
	public int RetryWait = ServerRequestConstant.defaultRetryWait;

	public ServerRequest()
	{
		// The initializer's value of 4 is overwritten here, so each request starts with 5 retries.
		Tries = 5;
	}

	/// <summary>
	/// A subclass may return true to accept a response that has a WWW error, in which case its
	/// bytes are still used.
	/// </summary>
	public virtual bool HandleError()
	{
		return false;
	}

	public virtual void SetData(byte[] data)
	{
		// Rejecting empty data makes an empty response go down the error and retry path.
		if (data == null || data.Length == 0)
		{
			throw new System.Exception("Empty data received");
		}
		Data = data;
	}

	public byte[] GetData()
	{
		return Data;
	}

	public virtual void Completed() { }

	/// <summary>
	/// Returning false means the request finished without a download, so no coroutine is started.
	/// </summary>
	public virtual bool Run()
	{
		return true;
	}

	public virtual void Reset()
	{
		Data = null;
		State = ServerRequestState.Initial;
	}
}

public class JsonRequest<T> : ServerRequest
{
	protected string m_Url;
	protected string m_IniJson;
	protected string m_Version;

	protected T m_T;
	protected string m_Json = string.Empty;

	public JsonRequest(string url, string json, string version)
	{
		m_Url = url;
		m_IniJson = json;
		m_Version = version;
	}

	protected void SaveCache(string json)
	{
		// The cache key combines the type name and the version, so a new version downloads fresh
		// data.
		PlayerPrefs.SetString("Json_" + typeof(T) + "_" + m_Version, json);
		PlayerPrefs.Save();
	}

	protected string GetCached()
	{
		return PlayerPrefs.GetString("Json_" + typeof(T) + "_" + m_Version, string.Empty);
	}

	public override bool Run()
	{
		// A cached copy is used as is, with no network call. Completed parses it and writes it
		// back to the cache.
		string cached = GetCached();
		if (cached != string.Empty)
		{
			Data = System.Text.Encoding.UTF8.GetBytes(cached);
			State = ServerRequestState.Completed;
			Completed();

			return false;
		}

		WWWForm form = new WWWForm();
		// The initial JSON is posted as the "text" form field.
		form.AddField("text", m_IniJson);
		
		if (Www != null)
		{
			Www.Dispose();
		}
		Www = new WWW(m_Url, form);
		return true;
	}

	public override void Completed()
	{
		// Www is null on the cached path, which is why it is checked here.
		if (Www != null)
		{
			Www.Dispose();
			Www = null;
		}
		string json = System.Text.Encoding.UTF8.GetString(Data);
		m_T = JsonUtility.FromJson<T>(json);
		m_Json = json;

		SaveCache(json);
	}

	public T GetObject()
	{
		return m_T;
	}

	public string GetJson()
	{
		return m_Json;
	}

	public override void Reset()
	{
		base.Reset();
		m_T = default(T);
		m_Json = string.Empty;
	}
}

public class PngRequest : ServerRequest
{
	protected string m_Url;
	protected string m_Name;
	protected Texture2D m_Texture;

	public PngRequest(string url, string name)
	{
		m_Url = url;
		m_Name = name;
	}

	public override bool Run()
	{
		if (Www != null)
		{
			Www.Dispose();
		}
		Www = new WWW(m_Url);
		return true;
	}

	public string GetName()
	{
		return m_Name;
	}

	public override void Completed()
	{
		// The 1x1 texture is resized by LoadImageIntoTexture to match the image.
		Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		#pragma warning disable 612, 618
		Www.LoadImageIntoTexture(texture);
		#pragma warning restore 612, 618
		Www.Dispose();

		texture.filterMode = FilterMode.Bilinear;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.Apply();

		m_Texture = texture;
	}

	public Texture2D GetTexture()
	{
		return m_Texture;
	}

	public override void Reset()
	{
		base.Reset();
		m_Texture = null;
	}

	public override string ToString()
	{
		return "Png file " + m_Url + " " + m_Name;
	}
}

public class UniversalServerNegotiator: AdvancedMonoBehaviour
{
	public void Request(ServerRequest request)
	{
		// Reset clears data and state but not Tries, so the retry count is kept across attempts.
		request.Reset();

		if (request.Run())
		{
			StartCoroutine(RequestCoroutineMethod(request));
		}
	}

	private IEnumerator RequestCoroutineMethod(ServerRequest request)
	{
		// Unity resumes the coroutine once the WWW download has finished.
		yield return request.Www;

		try
		{
			if (request.Www.error != null && request.Www.error != "")
			{
				if (!request.HandleError())
				{
					throw new System.Exception("Receive error : " + request.Www.error);
				}
			}
			request.SetData(request.Www.bytes);

			request.Completed();
			// Completed runs before the state is set, so an exception while parsing or decoding
			// turns the request into Error instead.
			request.State = ServerRequestState.Completed;
			CompletionSuccessfull(request);
		}
		catch (System.Exception)
		{
			request.State = ServerRequestState.Error;
		}

		if (request.State == ServerRequestState.Error)
		{
			Retry(request);
		}
	}

	protected virtual void Retry(ServerRequest request)
	{
		// For example, with Tries at 5, a request fails six times before CompletionFailed is
		// called.
		if (request.Tries > 0)
		{
			request.Tries--;
			request.Reset();
			StartCoroutine(RetryCoroutineMethod(request));
		}
		else
		{
			CompletionFailed(request);
		}
	}

	private IEnumerator RetryCoroutineMethod(ServerRequest request)
	{
		yield return new WaitForSeconds(request.RetryWait);
		Request(request);
	}

	protected virtual void CompletionSuccessfull(ServerRequest request)
	{ }

	protected virtual void CompletionFailed(ServerRequest request)
	{ }
}
