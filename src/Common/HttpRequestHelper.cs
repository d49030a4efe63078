/*
 * Sends form-encoded POSTs to paths under Constant.BaseUri through one shared HttpClient and
 * returns the response body as a string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace WekChat.Common
{
    public static class HttpRequestHelper
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>以表单（UTF-8）POST 到 Constant.BaseUri + path，返回回答的正文；请求失败时记日志并返回空串</summary>
        public static string Post(string path, Dictionary<string, string> data)
        {
            try
            {
                // Blocks on .Result, so failures arrive wrapped in an AggregateException and reach
                // the catch; the body is returned whatever the status code.
                var response = client.PostAsync(Constant.BaseUri + path, new FormUrlEncodedContent(data)).Result;
                return response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e)
            {
                Log.i("请求失败：" + path + " " + e.Message);
                // Json.NET turns this empty string into null, which the server-down test relies
                // on.
                return "";
            }
        }
    }
}
