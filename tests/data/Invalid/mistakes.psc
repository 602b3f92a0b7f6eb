<ParserSchema>
  <structdef type="Demo::Twice">
    <u8 name="A"/>
  </structdef>
  <structdef type="Demo::Twice">
    <u8 name="B"/>
  </structdef>
  <enumdef type="eOdd" values="random">
    <enumval name="ONE"/>
  </enumdef>
  <enumdef type="eDocumented">
    <description>An element that is not an enumval.</description>
    <enumval name="FIRST"/>
  </enumdef>
  <structdef type="Demo::Hinted">
    <hint name="Note"><first/><second/></hint>
  </structdef>
</ParserSchema>
