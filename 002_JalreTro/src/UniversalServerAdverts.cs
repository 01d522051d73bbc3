/*
 * Downloads a JSON description and a set of PNGs through UniversalServerNegotiator, then stores
 * them locally. FixedUpdate polls the JSON request. When the JSON completes, RequestPngs is called
 * once with the parsed object, and subclasses are expected to fill m_PngRequests there. When every
 * PNG completes without error, each is written as name.png under GetPersistentPath, the JSON is
 * saved in PlayerPrefs under m_PrefsKey, and DownloadedSuccessfull is called. Any error or
 * exception calls Stop, which clears both requests and ends polling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UniversalServerAdverts<T>: UniversalServerNegotiator
{
	protected JsonRequest<T> m_JsonRequest;
	protected List<PngRequest> m_PngRequests;
	protected string m_PrefsKey;

	public UniversalServerAdverts(string prefsKey)
	{
		m_PrefsKey = prefsKey;
	}

	protected virtual void DownloadMainJson(string version)
	{ }

	/// <summary>
	/// Starts from a 2x2 placeholder that LoadImage resizes. It returns null when the file is
	/// missing or cannot be decoded, and the placeholder is then destroyed.
	/// </summary>
	protected Texture2D LoadPersistentImage(string path)
	{
		Texture2D result = null;
		Texture2D texture = null;

		try
		{
			texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
			if (File.Exists(path))
			{
				byte[] textBytes = File.ReadAllBytes(path);

				// The true argument marks the texture non-readable, so its CPU copy is released
				// after upload.
				if (!texture.LoadImage(textBytes, true))
				{
					throw new Exception("Cant load image " + path);
				}

				texture.filterMode = FilterMode.Bilinear;
				texture.wrapMode = TextureWrapMode.Clamp;
				result = texture;
			}
		}
		catch (Exception)
		{ }

		if (result == null && texture != null)
		{
			UnityEngine.Object.Destroy(texture);
		}

		return result;
	}

	protected new void FixedUpdate()
	{
		try
		{
			if (m_JsonRequest != null)
			{
				// The negotiator resets a failed request to Initial while retries remain, so Error
				// shows up here only after retries are exhausted.
				if (m_JsonRequest.State == ServerRequestState.Error)
				{
					Debug.Log("Cant download json request so abort update " + this);
					Stop();
				}
				else if (m_JsonRequest.State == ServerRequestState.Completed)
				{
					// A null list means the PNGs have not been requested yet. This branch
					// therefore runs once per JSON download.
					if (m_PngRequests == null)
					{
						Debug.Log("PNGS " + this);
						T objects = m_JsonRequest.GetObject();
						RequestPngs(objects);
					}
					else
					{
						bool complete = true;
						bool errors = false;
						foreach (PngRequest request in m_PngRequests)
						{
							if (request.State != ServerRequestState.Completed)
							{
								complete = false;
							}
							if (request.State == ServerRequestState.Error)
							{
								errors = true;
							}
						}

						if (errors)
						{
							Debug.Log("Textures download has errors " + this);
							Stop();
						}
						else if (complete)
						{
							Debug.Log("FULL OK " + this);

							bool saved;
							try
							{
								foreach (PngRequest request in m_PngRequests)
								{
									SaveFile(GetPersistentPath(), request.GetData(), request.GetName() + ".png");
								}

								saved = true;
							}
							catch (Exception e)
							{
								Debug.Log(e.Message);
								saved = false;
							}

							// The JSON is stored only when every file was written, so the saved
							// key never points at missing images.
							if (saved)
							{
								string json = m_JsonRequest.GetJson();

								PlayerPrefs.SetString(m_PrefsKey, json);
								PlayerPrefs.Save();
								Debug.Log("FINISHED " + this + " " + m_PrefsKey);
								DownloadedSuccessfull();
							}

							Stop();
						}
					}
				}
			}
		}
		catch (Exception)
		{
			Stop();
		}
	}

	protected void Stop()
	{
		m_JsonRequest = null;
		m_PngRequests = null;
	}

	/// <summary>
	/// m_PngRequests must already exist. The request starts before it is added to the list.
	/// </summary>
	protected void AddPngRequest(string url, string name)
	{
		PngRequest png = new PngRequest(url, name);

		Request(png);
		m_PngRequests.Add(png);
	}

	protected virtual void RequestPngs(T objects)
	{
		Debug.Log("Json no requests for pngs" + this);
		// With no PNGs to fetch, clearing the JSON request stops further polling.
		m_JsonRequest = null;
	}

	protected virtual void DownloadedSuccessfull()
	{ }

	protected virtual void SaveFile(string path, byte[] bytes, string name)
	{
		// write to local
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		// The path and name are joined with no separator, so GetPersistentPath must end with one.
		File.WriteAllBytes(path + name, bytes);
	}

	protected virtual string GetPersistentPath()
	{
		return "";
	}
}
