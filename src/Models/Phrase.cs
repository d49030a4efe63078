/*
 * Shape of the phrase-list reply: Result data holding items with content text.
 */
using System.Collections.Generic;

namespace WekChat.Models
{
    /// <summary>话术列表</summary>
    public class Phrase : Result<List<PhraseItem>>
    {
    }

    public class PhraseItem
    {
        public string content { get; set; }
    }
}
