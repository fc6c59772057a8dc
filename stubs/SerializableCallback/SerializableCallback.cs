// Stand-in for Siccity's SerializableCallback<TReturn>: a method reference set in the inspector (the game only derives from it).
public class SerializableCallback<TReturn>
{
}
