namespace Belnedex.Revit.Domain.Services.UnitOfWork;

/// <summary>
/// ユニットオブワークのトランザクションを抽象化したインターフェースです。
/// このインターフェースを継承することにより、Revit APIの複数の処理を単一の処理として実行できます。
/// </summary>
public interface ITransaction : IDisposable
{
    /// <summary>
    /// トランザクションを開始します。
    /// </summary>
    void Begin(string name = "");
        
    /// <summary>
    /// トランザクションをコミットします。
    /// </summary>
    void Commit();
        
    /// <summary>
    /// トランザクションをロールバックします。
    /// </summary>
    void Rollback();
}
