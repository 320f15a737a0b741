using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using UnityEngine;

// Posts forms to the game server, whose address is the setting GAME_SERVER_URL.
public class HttpUtil
{
    private static readonly HttpClient client = new HttpClient();

    // Calls onResult(true, body) when the server answers with success, else only onError.
    public IEnumerator HttpPost(string url, WWWForm form, Action<bool, string> onResult, Action onError)
    {
        var request = Post(Environment.GetEnvironmentVariable("GAME_SERVER_URL") + url, form);
        while (!request.IsCompleted)
        {
            yield return request;
        }
        if (request.IsCompletedSuccessfully)
        {
            onResult(true, request.Result);
        }
        else
        {
            onError();
        }
    }

    private static async Task<string> Post(string url, WWWForm form)
    {
        var content = new ByteArrayContent(form.data);
        content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
        var response = await client.PostAsync(url, content);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }
}
