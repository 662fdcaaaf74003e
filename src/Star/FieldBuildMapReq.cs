namespace Star
{

}
