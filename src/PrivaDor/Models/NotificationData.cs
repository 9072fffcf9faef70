/*
 * Holds the fields of a push notification as plain strings: the message text, links, images, type,
 * title and multicast id.
 */
using System;

namespace PrivaDor.Models
{
    public class NotificationData
    {
        public string MessageBody { get; set; }
        public string Url { get; set; }
        public string ImageUrl { get; set; }
        public string LargeImageUrl { get; set; }
        public string ReturnUrl { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string MulticastId { get; set; }
    }
}
