namespace BradeNex.Model.Entity.Converter
{
    /// <summary>
    /// Builds the message model from its index record.
    /// </summary>
    internal class MessageEntityConverter
    {
        /// <summary>
        /// Convert the Lucene message to the Message object
        /// </summary>
        /// <param name="entity">Message Entity</param>
        /// <returns>Message</returns>
        public static Message ToMessage(MessageEntity entity)
        {
            var message = new Message()
            {
                LanguageCode = entity.LanguageCode,
                Name = entity.Name
            };

            return message;
        }
    }
}
