using System;
using System.Collections.Generic;
using GaugeMonitor.Utils;
using Android.Runtime;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentPagerAdapter = Android.Support.V4.App.FragmentPagerAdapter;

namespace GaugeMonitor.Adapters
{
    /// <summary>
    /// Контейнер для передачи данных адаптеру
    /// </summary>
    public class ViewPageInfo
    {
        public Fragment Fragment { get; set; }
    }

    /// <summary>
    /// Адаптер для страниц приложения
    /// </summary>
    public class ViewPagerAdapter : FragmentPagerAdapter
    {
        private readonly FragmentManager _fm;
        private readonly Dictionary<int, ViewPageInfo> _pages = new Dictionary<int, ViewPageInfo>();

        public ViewPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public ViewPagerAdapter(FragmentManager fm) : base(fm)
        {
            _fm = fm;
        }

        // Сколько фрагментов в адаптере за раз возможно?
        // если 2, то адаптер будет создавать новые фрагменты при попытке получить каждый последующий
        // Поэтому создаем столько, сколько элементов в адаптере
        public override int Count => _pages.Count;

        /// <summary>
        /// A fragment already restored by the FragmentManager is preferred, so after recreation the
        /// pager reuses it instead of the newly built one.
        /// </summary>
        public override Fragment GetItem(int key)
        {
            return _fm.FindFragmentByTag(GetFragmentTag(key)) ?? _pages[key].Fragment;
        }

        /// <summary>
        /// Dictionary.Add throws if the same page is added twice.
        /// </summary>
        public void AddPage(Page key, ViewPageInfo pageInfo)
        {
            _pages.Add((int)key, pageInfo);
        }

        public ViewPageInfo GetPage(Page key)
        {
            return _pages[(int)key];
        }

        // Иначе почему-то метод GetItem выдает белый экран.
        private static string GetFragmentTag(long id)
        {
            // This tag must match the one FragmentPagerAdapter gives its fragments; if the pager
            // id or the format changes, lookups miss.
            return "android:switcher:" + Resource.Id.pager + ":" + id;
        }
    }
}
