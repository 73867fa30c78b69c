namespace UserMessages
{

}
