namespace UserMessages
{

    // Параметры для работы с UserMessagePanel
    public class UserOfferMessageUIParams : DefaultUserMessageUIParams
    {
        // тип события
        public TypeOffer Type;

        // какой набор параметров используется на панели
        public ShowTypeOffer ShowType;

        // текст для кнопки Accept
        public string ButtonAcceptMessage;

    } // class UserOfferMessageUIParams

} // UserMessages
