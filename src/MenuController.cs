/*
 * Abstract base for a keyboard-and-mouse menu system. A subclass's SetupMenu builds named menus
 * with PrepareMenus, AddMenu, AddItem and EndMenus, and Awake then shows menu 0. SwitchTo
 * instantiates one prefab per item, plus a value prefab per toggle, and hands each MouseForwarder
 * its item and the menu camera. LateUpdate turns arrow keys, a tilt axis, enter and escape into
 * highlight moves or activations. Each menu remembers its selected index between visits.
 */
using UnityEngine;
using System.Collections;

public abstract class MenuController : MonoBehaviour {
	
	
	/// <summary>
	/// Searches the scene on every access rather than caching, so it returns whichever
	/// MenuController FindObjectOfType finds, or null if there is none.
	/// </summary>
	static public MenuController singleton{
		get{
			return (MenuController)FindObjectOfType(typeof(MenuController));
		}
	}
	
	
	public float m_VerticalSpacing;
	public float m_ColumnSpacing;
	public Camera m_MenuCamera;
	public GameObject m_ItemPrefab;
	public GameObject m_TogglePrefab;
	public GameObject m_LastItemPrefab;
	public Material m_HighlightedMaterial;
	public Material m_NormalMaterial;
	public Material m_InactiveMaterial;
	private MenuItem[][] m_Menus;
	private MenuItem[] m_EscapeItems = null;
	private Layout[] m_MenuLayout;
	private string[] m_MenuNames;
	private int[] m_MenuCurrentItem;
	private int m_MenuCurrent;
	
	private MenuItem[] m_ActiveMenu;
	
	private GameObject[] m_MenuObjects;
	private GameObject[] m_MenuToggleObjects;
	
	/// <summary>
	/// Not assigned here; when a subclass stores the current frame count in it, LateUpdate ignores
	/// input for that frame.
	/// </summary>
	protected int m_FrameSetup = -1;
	
	
	public void Awake(){
		
		DontDestroyOnLoad(this);
		
		SetupMenu();
		
		
		SwitchTo(0);
	}
	
	private bool m_UseMouse = true;
	
	public abstract void SetupMenu();
	
	
	/// <summary>
	/// MenuItem.
	/// </summary>
	
	public abstract class MenuItem{
		
		public string text;
		public GameObject go;
		public int number;
		
		public MenuItem(string t){
			text = t;
		}
		
		/// <summary>
		/// Hovering selects this item only when mouse use is on and the item accepts focus, so
		/// inactive items are never selected this way.
		/// </summary>
		public void MouseEnter(){
			if(useMouse){
				if(AcceptFocus())
				MenuController.singleton.SetActiveItem(number);
			}
		}
		
		public void MouseExit(){}
		
		public bool useMouse = true;
		
		public virtual void Highlight(){
			go.renderer.material = MenuController.singleton.m_HighlightedMaterial;
			if(!go.animation.isPlaying){
				go.animation.Play("shake");
			}
		}
		
		public virtual void UnHighlight(){
			go.renderer.material = MenuController.singleton.m_NormalMaterial;
		}
		
		public void MouseClick(){
			if(useMouse){
				if(AcceptFocus())
				Activated();
			}
		}
		
		public abstract void Activated();
		
		
		public virtual bool AcceptFocus(){
			return true;
		}
		
		
		
		
	}
	
	public class MenuToggle : MenuItem{
		
		public string[] options;
		public int current;
		
		public string prefName;
		
		public TextMesh toggleText;
		
		public MenuToggle(string t, string[] o) : base(t)
		{
			prefName = t;
			options = o;
			// Restores the saved option index, defaulting to 0; a stored index past the list, for
			// example 3 with two options, falls back to 0.
			current = PlayerPrefs.GetInt(prefName, 0);
			if(current >= options.Length){
				current = 0;
			}
		}
		public MenuToggle(string t, string[] o, string p) : base(t)
		{
			prefName = p;
			options = o;
			current = PlayerPrefs.GetInt(prefName, 0);
			if(current >= options.Length){
				current = 0;
			}
		}
		
		public override void Activated(){
			// Cycles through the options, wrapping to 0 after the last, saves the choice under
			// prefName, and has ApplySettings apply it before the label is refreshed.
			current++;
			Input.ResetInputAxes();
			if(current >= options.Length){
				current = 0;
			}
			PlayerPrefs.SetInt(prefName, current);
			
			
			
			ApplySettings.singleton.Apply();
			
			UpdateToggleText();
		}
		
		public void UpdateToggleText(){
			toggleText.text = options[current];
		}
	}
	
	public class MenuCommand : MenuItem{
		
		private string action;
		
		public MenuCommand(string t, string a) : base(t)
		{
			action = a;
		}
		
		public override void Activated(){
			SequenceController.singleton.AttemptSequence(action, MenuController.singleton.gameObject);
		}
	}
	
	public class MenuInactiveItem : MenuItem{
		
		
		public MenuInactiveItem(string t) : base(t)
		{
		}
		
		public override void Activated(){
			//no actual action
		}
		
		
		public override void Highlight(){
			//no change
		}
		
		public override void UnHighlight(){
			go.renderer.material = MenuController.singleton.m_InactiveMaterial;
		}
		
		public override bool AcceptFocus(){
			return false;
		}
	}
	
	public class MenuCommandMessage : MenuItem{
		
		private string action;
		
		public MenuCommandMessage(string t, string a) : base(t)
		{
			action = a;
		}
		
		public override void Activated(){
			// Invokes the named method through SendMessage on the controller's GameObject, so a
			// component there must provide it.
			MenuController.singleton.SendMessage(action);
		}
	}
	
	public class MenuGoto : MenuItem{
		
		private string menu;
		
		public MenuGoto(string t, string m) : base(t)
		{
			menu = m;
		}
		
		public override void Activated(){
			MenuController.singleton.SwitchTo(menu);
		}
	}
	
	
	
	void Reset(){enabled = false;}
	
	void LateUpdate(){
		if(m_FrameSetup == Time.frameCount){return;}
		
		
		
		// Keys count only on the frame they go down, while the tilt axis counts on any frame it is
		// beyond 0.1 in either direction.
		bool moveDown = (Input.GetKeyDown("down") || Input.GetAxis("VerticalTilt") < -0.1f);
		bool moveUp = (Input.GetKeyDown("up") || Input.GetAxis("VerticalTilt") > 0.1f);
		bool choose = (Input.GetKeyDown("enter") || Input.GetKeyDown("return") || Input.GetButtonDown("StateUp"));
		bool back = Input.GetKeyDown("escape");
		
		if(moveDown && !moveUp)
		SelectNext();
		else if(moveUp && !moveDown)
		SelectPrevious();
		if(choose){
			Input.ResetInputAxes();
			m_ActiveMenu[m_MenuCurrentItem[m_MenuCurrent]].Activated();
		}
		if(back){
			Input.ResetInputAxes();
			// Escape activates the menu's escape item if one was set; otherwise it activates the
			// menu's last item.
			if(m_EscapeItems != null && m_EscapeItems[m_MenuCurrent] != null){
				m_EscapeItems[m_MenuCurrent].Activated();
			}else{
				m_ActiveMenu[m_ActiveMenu.Length-1].Activated();
			}
		}
	}
	
	private void SelectPrevious(){
		Input.ResetInputAxes();
		// Steps up one, wrapping from 0 to the last item once, then skips items that refuse focus.
		// Example: items [A, inactive, B] with 2 selected: item 1 is skipped and A is chosen; from
		// 1, item 0 is A and is taken directly.
		int item = m_MenuCurrentItem[m_MenuCurrent] - 1;
		if(item < 0){
			item = m_ActiveMenu.Length-1;
		}
		
		while(!m_ActiveMenu[item].AcceptFocus()){
			item--;
			if(item < 0)
			{
				item = m_MenuCurrentItem[m_MenuCurrent]; //no spots acceptable?
				break;
			}
		}
		
		SetActiveItem(item);
	}
	
	private void SelectNext(){
		Input.ResetInputAxes();
		// Mirrors SelectPrevious downward: it wraps from the last item to 0 once, then skips items
		// that refuse focus, and keeps the current index if it runs past the end.
		int item = m_MenuCurrentItem[m_MenuCurrent] + 1;
		if(item > m_ActiveMenu.Length-1){
			item = 0;
		}
		
		while(!m_ActiveMenu[item].AcceptFocus()){
			item++;
			if(item > m_ActiveMenu.Length-1)
			{
				item = m_MenuCurrentItem[m_MenuCurrent]; //no spots acceptable?
				break;
			}
		}
		
		SetActiveItem(item);
	}
	
	private int m_CurrentMenu;
	
	/// <summary>
	/// Called first in SetupMenu with the number of menus; -1 means no menu is open yet for
	/// AddMenu.
	/// </summary>
	protected void PrepareMenus(int count){
		m_Menus = new MenuItem[count][];
		m_EscapeItems = new MenuItem[count];
		m_MenuLayout = new Layout[count];
		m_MenuNames = new string[count];
		m_MenuCurrentItem = new int[count];
		m_CurrentMenu = -1;
		
	}
	
	public enum Layout{
		vertical,
		horizontal,
		splitvertical
	}
	
	private System.Collections.ArrayList m_TempItems;
	
	protected void AddMenu(string name, Layout layout){
		// Opening a menu closes the previous one, so menus are numbered 0, 1, 2 in the order they
		// are added.
		if(m_CurrentMenu != -1){
			EndMenu();
		}
		
		m_CurrentMenu++;
		m_MenuNames[m_CurrentMenu] = name;
		m_MenuLayout[m_CurrentMenu] = layout;
		
		m_TempItems = new System.Collections.ArrayList();
	}
	
	protected void AddItem(MenuItem item){
		// The number is the item's index within its menu, which MouseEnter passes to
		// SetActiveItem.
		item.number = m_TempItems.Count;
		m_TempItems.Add(item);		
		item.useMouse = m_UseMouse;
		
	}
	
	protected void SetEscapeItem(MenuItem item){
		m_EscapeItems[m_CurrentMenu] = item;
	}
	
	protected void SetSelectedItem(int no){
		m_MenuCurrentItem[m_CurrentMenu] = no;
	}
	
	/// <summary>
	/// Closes the last open menu and clears the build state; SetupMenu must call it after the final
	/// item is added.
	/// </summary>
	protected void EndMenus(){
		
		EndMenu();
		
		m_CurrentMenu = -1;
		m_TempItems = null;
	}
	
	private void EndMenu(){
		m_Menus[m_CurrentMenu] = new MenuItem[m_TempItems.Count];
		for(int i = 0; i < m_TempItems.Count; i++){
			m_Menus[m_CurrentMenu][i] = (MenuItem)m_TempItems[i];
		}
	}
	
	protected void SetUseMouse(bool use){
		m_UseMouse = use;
		if(m_Menus != null){
			foreach(MenuItem[] items in m_Menus){
				if(items != null){
					foreach(MenuItem i in items){
						if(i != null){
							i.useMouse = use;
						}
					}
				}
			}
		}
	}
	
	public void SwitchTo(string menu){
		// Linear search by name: the first match wins if names repeat, and an unknown name throws.
		for(int i = 0; i < m_Menus.Length; i++){
			if(m_MenuNames[i] == menu){
				SwitchTo(i);
				return;
			}
		}
		throw (new System.Exception("Attempt to switch to non-existant menu"));
	}
	
	public void SwitchTo(int menu){
		
		m_MenuCurrent = menu;
		m_ActiveMenu = m_Menus[menu];
		
		// If the remembered item is the last one, the selection restarts at 0 when the menu is
		// shown again.
		if(m_MenuCurrentItem[m_MenuCurrent] == m_ActiveMenu.Length-1){
			m_MenuCurrentItem[m_MenuCurrent] = 0;
		}
		
		// Destroys the objects of the previously shown menu; toggle slots stay null for non-toggle
		// items, hence the extra null check below.
		if(m_MenuObjects != null){
			foreach(GameObject e in m_MenuObjects){
				Destroy (e);
			}
		}
		
		if(m_MenuToggleObjects != null){
			foreach(GameObject e in m_MenuToggleObjects){
				if(e != null)
				Destroy (e);
			}
		}
		
		m_MenuObjects = new GameObject[m_ActiveMenu.Length];
		m_MenuToggleObjects = new GameObject[m_ActiveMenu.Length];
		for(int i = 0; i < m_ActiveMenu.Length; i++){
			
			Vector3 pos;
			
			// Viewport height of item i. With 4 items and spacing 0.1, item 0 sits at 0.5 + 2 *
			// 0.1 = 0.7 and item 3 at 0.4, so items run downward from above the centre.
			float spacing = 0.5f + (m_ActiveMenu.Length * 0.5f - i)*m_VerticalSpacing; 
			switch(m_MenuLayout[menu]){
				
			case Layout.vertical:
				// Vertical and horizontal layouts both centre items at x 0.5; splitvertical moves
				// labels to 0.4 so toggle values fit at 0.6.
				pos = m_MenuCamera.ViewportToWorldPoint(new Vector3(0.5f,spacing,0.99f));
				break;
				
			case Layout.horizontal:
				pos = m_MenuCamera.ViewportToWorldPoint(new Vector3(0.5f,spacing,0.99f));
				break;
				
			case Layout.splitvertical:
				pos = m_MenuCamera.ViewportToWorldPoint(new Vector3(0.4f,spacing,0.99f));
				break;
				
			default:
				pos = Vector3.zero;
				break;
			}
			
			// Fallback stacks the items 0.4 units apart, starting 0.6 above the camera and 9.9
			// units ahead along world z.
			if(float.IsNaN(pos.x)){
				//no camera, menu must be on main game camera
				pos = m_MenuCamera.transform.position + new Vector3(0,0.6f - 0.4f*i,9.9f);
			}
			
			if(i == m_ActiveMenu.Length-1){
				m_MenuObjects[i] = (GameObject)Instantiate(m_LastItemPrefab, pos, transform.rotation);
			}else{
				m_MenuObjects[i] = (GameObject)Instantiate(m_ItemPrefab, pos, transform.rotation);
			}
			if(m_MenuObjects[i] == null){
				throw(new System.Exception("Wrongly set-up menu-prefabs (failed to instantiate)"));
			}
			
			m_MenuObjects[i].transform.parent = transform;
			(m_MenuObjects[i].GetComponentInChildren(typeof(TextMesh)) as TextMesh).text = m_ActiveMenu[i].text;
			
			MouseForwarder mf = (m_MenuObjects[i].GetComponentInChildren(typeof(MouseForwarder)) as MouseForwarder);
			if(mf == null){
				throw(new System.Exception("Wrongly set-up menu-prefabs *missing MouseForwarder behaviour"));
			}
			
			mf.target = m_ActiveMenu[i];
			mf.theCamera = m_MenuCamera;
			
			// go is the TextMesh's object, so Highlight and UnHighlight change the label's
			// material and animation.
			m_ActiveMenu[i].go = m_MenuObjects[i].GetComponentInChildren(typeof(TextMesh)).gameObject;
			
			
			m_ActiveMenu[i].UnHighlight();
			
			if(m_ActiveMenu[i].GetType() == typeof(MenuToggle)){
				Vector3 pos2;
				
				switch(m_MenuLayout[menu]){
					
				case Layout.vertical:
					pos2 = m_MenuCamera.ViewportToWorldPoint(new Vector3(0.5f,spacing,0.99f));
					break;
					
				case Layout.horizontal:
					pos2 = m_MenuCamera.ViewportToWorldPoint(new Vector3(0.5f,spacing,0.99f));
					break;
					
				case Layout.splitvertical:
					pos2 = m_MenuCamera.ViewportToWorldPoint(new Vector3(0.6f,spacing,0.99f));
					break;
					
				default:
					pos2 = Vector3.zero;
					break;
				}
				
				
				m_MenuToggleObjects[i] = (GameObject)Instantiate(m_TogglePrefab, pos2, transform.rotation);
				m_MenuToggleObjects[i].transform.parent = transform;
				(m_ActiveMenu[i] as MenuToggle).toggleText = (m_MenuToggleObjects[i].GetComponentInChildren(typeof(TextMesh)) as TextMesh);
				(m_MenuToggleObjects[i].GetComponentInChildren(typeof(MouseForwarder)) as MouseForwarder).target = m_ActiveMenu[i];
				(m_MenuToggleObjects[i].GetComponentInChildren(typeof(MouseForwarder)) as MouseForwarder).theCamera = m_MenuCamera;
				(m_ActiveMenu[i] as MenuToggle).UpdateToggleText();
			}
			
			
			
		}
		
		
		// Clamps the remembered index into range before highlighting; for example, 5 in a
		// three-item menu becomes 2.
		if(m_MenuCurrentItem[m_MenuCurrent] < 0){
			SetActiveItem(0);
		}else if(m_MenuCurrentItem[m_MenuCurrent] > m_ActiveMenu.Length-1){
			SetActiveItem(m_ActiveMenu.Length-1);
		}else{
			SetActiveItem(m_MenuCurrentItem[m_MenuCurrent]);
		}
	}
	
	/// <summary>
	/// Stores the number as this menu's remembered selection, unhighlights every item, then
	/// highlights the chosen one.
	/// </summary>
	public void SetActiveItem(int number){
		m_MenuCurrentItem[m_MenuCurrent] = number;
		for(int i = 0; i<m_ActiveMenu.Length; i++){
			m_ActiveMenu[i].UnHighlight();
		}
		
		m_ActiveMenu[m_MenuCurrentItem[m_MenuCurrent]].Highlight();
	}
}
