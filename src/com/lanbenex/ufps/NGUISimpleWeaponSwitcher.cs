/*
 * Maps inventory weapons onto UI toggles and onto child objects named by weapon index, then
 * switches weapons when a toggle turns on or the next button is clicked. Start builds m_Weapons,
 * wires toggles only for weapons the inventory holds, and selects the map's forced weapon. After
 * each switch the player handler calls OnStop_SetWeapon, which records the last weapon and
 * refreshes the entries' positions and colours. Update then keeps that weapon's colours in step
 * with its current ammo.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace com.lanbenex.ufps {

    public class NGUISimpleWeaponSwitcher : NGUIRegisterControl {

        public UIToggle[] WeaponToggles;
        public Color ON = Color.cyan;
        public Color OFF = Color.gray;
        public Color OOM = Color.red;

        public Color ON1 = Color.cyan;
        public Color OFF1 = Color.gray;
        public Color OOM1 = Color.red;

        public class FPSWeaponItem
        {
            public int Index;
            public GameObject GameObject;
            public UIToggle toggle;
            public UISprite[] sprites;
        }

        protected Dictionary<int, FPSWeaponItem> m_Weapons = new Dictionary<int, FPSWeaponItem>();

        protected vp_FPInventory m_Inventory;

        protected int m_LastWeaponID;

        protected override void Awake() {
            base.Awake();
            m_Inventory = player.GetComponent<vp_FPInventory>();
        }

        private bool isStarted;

        protected int m_WeaponsCount;

        protected override void Start()
        {
            base.Start();

            m_WeaponsCount = m_Inventory.Weapons.Count;

            // With exactly four inventory weapons, the third toggle is hidden.
            if (m_WeaponsCount == 4 && WeaponToggles.Length >= 3)
            {
                NGUITools.SetActive(WeaponToggles[2].gameObject, false);
            }

            // Index runs from 1 to the weapon count minus two. With 5 weapons, i goes 2, 1, 0,
            // pairing Weapons[i] with child "i+1" and WeaponToggles[i].
            for (int i = m_WeaponsCount - 3; i >= 0; i--)
            {

                int index = i + 1;

                Transform weaponTransform = this.transform.FindChild(index.ToString());
                // When no child has that name, no entry is created for the index.
                if (!weaponTransform)
                    continue;

                var weaponGameObject = weaponTransform.gameObject;
                m_Weapons.Add(index, new FPSWeaponItem() {
                    Index = index,
                    GameObject = weaponGameObject,
                    sprites = weaponGameObject.GetComponentsInChildren<UISprite>()
                });

                // A weapon with zero items keeps its entry, but its toggle stays null and its
                // toggle object is hidden.
                if (m_Inventory.GetItemCount(m_Inventory.Weapons[i].GetItemType()) > 0)
                {
                    if (WeaponToggles.Length > i)
                    {
                        m_Weapons[index].toggle = WeaponToggles[i];

                        // Only owned weapons respond to their toggle turning on.
                        EventDelegate.Set(WeaponToggles[i].onChange, OnToggleValueChange);
                    }
                }
                else
                {
                    if(WeaponToggles.Length > i)
                        NGUITools.SetActive(WeaponToggles[i].gameObject, false);
                }
            }

            // One is added to ForcibleWeapon, so a value of 0 selects index 1.
            DoSetWeapoon((int)GameManager.CurrentPlayingGameMap.ForcibleWeapon + 1);

            isStarted = true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // After Start, re-enabling syncs the UI right away, unless a switch is running; that
            // switch's stop event refreshes it instead.
            if (isStarted)
                if (!player.SetWeapon.Active) {
                    OnStop_SetWeapon();
                }
        }

        protected virtual void OnToggleValueChange()
        {
            if (UIToggle.current.value)
            {
                // The toggle's object name must be a number; int.Parse throws FormatException
                // otherwise. Turning a toggle off does nothing.
                int index = int.Parse(UIToggle.current.name);
                DoSetWeapoon(index);
            }
        }


        protected virtual void OnStart_Dead()
        {

            foreach (var item in m_Weapons.Values)
            {
                NGUIExtension._TweenAlpha(item.GameObject, false, 0.25f);
            }
        }

        protected virtual void OnStart_SetWeapon()
        {
        }

        protected virtual void OnStop_SetWeapon()
        {
            if (player.Dead.Active)
                return;

            // An index equal to the weapon count is ignored, and index 0 never becomes the last
            // weapon.
            if (player.CurrentWeaponIndex.Get() == m_WeaponsCount)
                return;

            int curWeaponID = player.CurrentWeaponIndex.Get();

            if (curWeaponID != 0)
            {
                m_LastWeaponID = curWeaponID;
            }

            FPSWeaponItem curWeapon;
            if (m_Weapons.TryGetValue(curWeaponID, out curWeapon))
            {
                if (curWeapon.toggle != null)
                    refresh(curWeapon.toggle);
                else
                    DEBUG.LogError(curWeapon.GameObject.name + "toggle Null");
            }

        }

        public virtual void OnNextWeaponButtonClick()
        {
            SetNextWeapon();
        }

        protected virtual void SetNextWeapon()
        {
            // With 5 weapons, last ID 3 becomes 4, which equals count − 1 and wraps to 1. Entries
            // therefore cycle 1, 2, 3, and a last ID of 0 starts at 1.
            int weaponId = m_LastWeaponID + 1;

            if (weaponId == m_WeaponsCount - 1)
            {
                weaponId = 1;
            }

            DoSetWeapoon(weaponId);
        }


        protected virtual void DoSetWeapoon(int index)
        {
            player.SetWeapon.TryStart(index);
        }


        private void refresh(UIToggle toggle) {
            // The loop reads keys 1 to m_Weapons.Count by key, so the keys must run without gaps
            // from 1.
            toggle.value = true;
            for (int i = 0; i < m_Weapons.Count; i++) {
                var item = m_Weapons[i + 1];
                bool selected = item.toggle == toggle;
                var tp = item.GameObject.GetComponent<TweenPosition>();
                // Every entry snaps back to its tween's start position, and only the selected
                // entry plays its move.
                tp.ResetToBeginning();
                tp.enabled = selected;
                item.GameObject.transform.localPosition = tp.from;
                color(item, player.SpecifiedWeaponAmmoCount.Send.Invoke(i + 1), selected);
            }
        }

        private void color(FPSWeaponItem item, int ammo, bool selected ) {
            // Sprite 0 takes ON/OFF/OOM and every later sprite takes ON1/OFF1/OOM1. When ammo is 0
            // or less, the out-of-ammo colour is used whatever the selection.
            for (int i = 1, length = item.sprites.Length; i < length; i++) {
                item.sprites[i].color = ammo > 0 ? (selected ? ON1 : OFF1) : OOM1;
            }
            item.sprites[0].color = ammo > 0 ? (selected ? ON : OFF) : OOM;
        }

        private void Update() {

            // Only the last selected entry is recoloured, always as selected, using the current
            // weapon's ammo count.
            if (m_Weapons.ContainsKey(m_LastWeaponID)) {
                color(m_Weapons[m_LastWeaponID], player.CurrentWeaponAmmoCount.Get(), true);
            }
        }
    }
}
