/*
 * A generic holder that keeps one value of type T in a public, mutable field set by the
 * constructor.
 */
namespace RENLELIA.Sequence.SummonersRanking
{
    /// <summary>
    /// 到達ポイントを1つ包む (並べ替えてから元の一覧での位置を引くのに使う).
    /// </summary>
    public class nx<T>
    {
        public T point;

        public nx(T point)
        {
            this.point = point;
        }
    }
}
