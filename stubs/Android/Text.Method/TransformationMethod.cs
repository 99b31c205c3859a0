// Stand-in for Mono.Android's Android.Text.Method transformation methods (password dots).
namespace Android.Text.Method;

public interface ITransformationMethod { }

public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
{
    public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
}
