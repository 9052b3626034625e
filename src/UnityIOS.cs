using DeepThought;
using UnityEngine;

// Here we bundle quite a bit of functionality provided in iOS-only fashion.
public class UnityIOS
{
    private static bool _spinnerShown = false;

    public static void LaunchWebUI(string _url)
    {
    }

    public static void ShowSpinner()
    {
        if (_spinnerShown) return;

        _spinnerShown = true;
    }

    public static void HideSpinner()
    {
        if (!_spinnerShown) return;

        _spinnerShown = false;
    }
}
