namespace WekChat.Models
{
    /// <summary>后端的每个回答：code 为 200 即成功，否则 message 说明原因</summary>
    public class Result<T>
    {
        public int code { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
