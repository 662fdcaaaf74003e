namespace Star
{
}
