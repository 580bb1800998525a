// Stand-in for the Eppy package: Tuple with two or three items and Tuple.Create (of a pair the game
// reads only the first item).
namespace Eppy
{
    public class Tuple<T1, T2>
    {
        public T1 Item1 { get; set; }
        public Tuple(T1 item1, T2 item2) { Item1 = item1; }
    }

    public class Tuple<T1, T2, T3>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
        public Tuple(T1 item1, T2 item2, T3 item3) { Item1 = item1; Item2 = item2; Item3 = item3; }
    }

    public static class Tuple
    {
        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2) { return new Tuple<T1, T2>(item1, item2); }
        public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3) { return new Tuple<T1, T2, T3>(item1, item2, item3); }
    }
}
